/*
 * Drives the vehicle menu through the Play helper. Opening it from the dashboard icon hides the
 * steering wheel and stops game input. A drag snaps the selection to the next entry. A purchase
 * only takes effect while IAPManager answers paid, and then it is written to game.dat. Playing
 * closes the menu and moves the camera to the chosen car. The second test reads owned vehicles
 * from the save file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TheVehicleMenuSelectsBuysUnpaidOrPaidAndPlays()
	{
		Play p = new Play();
		// The five frames let the tap's effect on the menu and dashboard settle before the checks.
		p.Do("tap Dashboard/IconObject", "frames 5");
		Assert.True(p.Find("CarMenuCanvas").activeSelf);
		Assert.False(GuiController.HandleInputs);
		Assert.False(p.Find("Dashboard/SteeringWheel").activeSelf);
		CharacterMenu menu = CharacterMenu.instance;
		Transform panel = p.Find("CarMenuCanvas/Panel").transform;
		Assert.Equal(4, panel.childCount);
		Transform first = panel.GetChild(0), second = panel.GetChild(1);
		// The selected entry is drawn at scale 140 and spins. The first entry is owned, so Play
		// shows and Buy is hidden.
		Assert.Equal(140f, first.localScale.x);
		Assert.True(first.GetComponent<AutoController>().spin);
		Assert.True(p.Find("CarMenuCanvas/Controls/Play").activeSelf);
		Assert.False(p.Find("CarMenuCanvas/Controls/Buy").activeSelf);

		// A drag of -50 starts the change sound at once. The 60 frames let the snap finish on
		// entry 1, with the panel at -50 and the scales swapped to 100 and 140.
		p.Do("drag CarMenuCanvas -50");
		Assert.True(menu.characterChangeSound.isPlaying);
		p.Frames(60);
		ScrollRectSnap snap = p.Get<ScrollRectSnap>("CarMenuCanvas");
		Assert.Equal(1, snap.selectedIndex);
		Assert.Equal(-50f, snap.panel.anchoredPosition.x, 0);
		Assert.Equal(100f, first.localScale.x);
		Assert.Equal(140f, second.localScale.x);
		Assert.True(p.Find("CarMenuCanvas/Controls/Buy").activeSelf);
		Assert.False(p.Find("CarMenuCanvas/Controls/Play").activeSelf);

		// Without a paid answer the purchase changes nothing, neither on the entry nor in
		// GameData.
		p.Do("call CarMenuCanvas/Panel purchaseCharacter");
		Assert.False(second.GetComponent<AutoController>().Owned);
		Assert.False(GameData.getInstance().isVehicleOwned("VanGreen"));
		IAPManager.AnswerPaidForTest(true);
		// The finally resets the shared static answer even if the call throws, so later tests
		// start unpaid.
		try { p.Do("call CarMenuCanvas/Panel purchaseCharacter"); }
		finally { IAPManager.AnswerPaidForTest(false); }
		Assert.True(second.GetComponent<AutoController>().Owned);
		Assert.Contains("VanGreen", File.ReadAllLines(Path.Combine(p.DataPath, "game.dat")));
		Assert.True(p.Find("CarMenuCanvas/Controls/Play").activeSelf);
		Assert.False(p.Find("CarMenuCanvas/Controls/Buy").activeSelf);

		p.Do("call CarMenuCanvas/Panel playCharacter", "frames 5");
		Assert.False(p.Find("CarMenuCanvas").activeSelf);
		Assert.True(GuiController.HandleInputs);
		Assert.True(p.Find("Dashboard/SteeringWheel").activeSelf);
		Assert.Equal(2, p.Cars.selected.id);
		Assert.Equal(p.Car("VanGreen").transform, p.Get<CameraController>("Game").trackObject);
		p.Clean();
	}

	[Fact]
	public void OwnedVehiclesAreReadFromTheSaveFile()
	{
		// The first line holds the coin count (0), and each later line names an owned vehicle.
		// Here entries 0 and 2 read as owned and entry 1 does not.
		Play p = new Play(savedGame: "0\nBusYellow\n");
		Transform panel = p.Find("CarMenuCanvas/Panel").transform;
		Assert.True(panel.GetChild(0).GetComponent<AutoController>().Owned);
		Assert.False(panel.GetChild(1).GetComponent<AutoController>().Owned);
		Assert.True(panel.GetChild(2).GetComponent<AutoController>().Owned);
		p.Clean();
	}
}
