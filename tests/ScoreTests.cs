using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScoreTests
{
	/// <summary>
	/// With search true it returns the SearchItem-tagged items, otherwise all other Items, the
	/// coins.
	/// </summary>
	static Item[] Items(Play p, bool search)
	{
		return p.Find("Items").GetComponentsInChildren<Item>().Where(i => (i.tag == "SearchItem") == search).ToArray();
	}

	/// <summary>Puts the item on the road 3 units ahead of the selected car.</summary>
	static void Ahead(Play p, Item item)
	{
		// Zeroing the velocity keeps the item from drifting off the spot before the car reaches
		// it.
		Transform car = p.Car("MiniYellow").transform;
		item.GetComponent<Rigidbody>().velocity = Vector3.zero;
		item.transform.position = car.position + car.forward * 3f + Vector3.up * 0.7f;
	}

	[Fact]
	public void ACoinScoresPulsesSavesAndIsReadBackAtTheNextStart()
	{
		Play p = new Play();
		Item coin = Items(p, false)[0];
		Ahead(p, coin);
		p.Do("hold UpArrow");
		// A destroyed Unity object compares equal to null, so !coin turns true once the pickup
		// removes it.
		p.Until(() => !coin, 600);
		Assert.Equal(10, Items(p, false).Length);
		Assert.Equal(1f, Scoring.score.value);
		Assert.Equal("1", p.Text("Score/Text"));
		// The score pulses: Inflating right after the add, Deflating within 30 frames, then Normal
		// within 90. By then the first line of game.dat reads "1".
		Assert.Equal(ScoreState.Inflating, Scoring.score.state);
		p.Until(() => Scoring.score.state == ScoreState.Deflating, 30);
		p.Until(() => Scoring.score.state == ScoreState.Normal, 90);
		Assert.Equal("1", File.ReadAllLines(Path.Combine(p.DataPath, "game.dat"))[0]);
		// New coins land within the spawn bounds, retries too.
		CreateItems ci = p.Get<CreateItems>("Items");
		// Each of 100 spawns lands between z = 10 and z = 190, whichever attempt places it.
		for (int i = 0; i < 100; i++)
			Assert.InRange(ci.SpawnItem(ci.coinPrefab, ci.coinEffect, null).transform.position.z, 10f, 190f);
		p.Clean();

		// A new game reads its coin count from the first line, here 12.
		Play next = new Play(savedGame: "12\n");
		Assert.Equal(12f, Scoring.score.value);
		next.Clean();
	}

	[Fact]
	public void AnAwardedPrizePopsUpFliesToTheScoreAndAddsItsValue()
	{
		Play p = new Play();
		// Prize 0 shows "7" and moves closer to the score within 30 frames. The score only rises
		// to 7 once the prize hides, 50 frames in.
		Scoring.awardPrizeWorld(p.Car("MiniYellow").gameObject, 7);
		p.Frames(1);
		Prize prize = Scoring.prizes[0];
		Assert.True(prize.go.activeSelf);
		Assert.Equal("7", prize.tmesh.text);
		float d0 = Vector3.Distance(prize.go.transform.position, Scoring.score.go.transform.position);
		p.Frames(30);
		Assert.True(Vector3.Distance(prize.go.transform.position, Scoring.score.go.transform.position) < d0);
		Assert.Equal(0f, Scoring.score.value);
		p.Frames(20);
		Assert.False(prize.go.activeSelf);
		Assert.Equal(7f, Scoring.score.value);
		p.Clean();
	}

	[Fact]
	public void ASearchItemVanishesWithItsEffectAndTheCountAndDistanceFollow()
	{
		Play p = new Play();
		Item item = Items(p, true)[0];
		Transform car = p.Car("MiniYellow").transform;
		Item nearest = Items(p, true).OrderBy(i => Vector3.Distance(i.transform.position, car.position)).First();
		// The readout truncates the distance to the nearest search item, so 12.8 units shows as
		// "12m".
		Assert.Equal((int)Vector3.Distance(nearest.transform.position, car.position) + "m", p.Text("DistanceToItem/DistText"));

		Ahead(p, item);
		p.Do("hold UpArrow");
		p.Until(() => !item, 600);
		// Collecting one item leaves "4 items left".
		Assert.Equal("4 items left", p.Text("Items/ItemsLeft"));
		// The pickup effect is the only particle system in the scene. After 70 frames it is
		// destroyed and compares as false.
		ParticleSystem effect = Object.FindObjectsOfType<ParticleSystem>().Single();
		Assert.True(effect.IsAlive());
		Assert.True(p.Get<AudioSource>("Items/CoinSound").isPlaying);
		p.Frames(70);
		Assert.False(effect);
		p.Clean();
	}

	[Fact]
	public void TheSelectedCarPullsNearItemsTowardIt()
	{
		Play p = new Play();
		Item item = Items(p, true)[0];
		Transform car = p.Car("MiniYellow").transform;
		// An item 6 units to the side is pulled within 5.9 units along x in 20 frames.
		item.transform.position = car.position + new Vector3(6, 0.7f, 0);
		p.Frames(20);
		Assert.True(item.transform.position.x < car.position.x + 5.9f);
		p.Clean();
	}

	[Fact]
	public void TheLastItemBringsTheRewardScreenWhosePresentGivesTenCoins()
	{
		Play p = new Play();
		// Each search item is set on the car, and two frames are allowed for each pickup.
		foreach (Item item in Items(p, true))
		{
			item.transform.position = p.Car("MiniYellow").transform.position + Vector3.up * 0.7f;
			p.Frames(2);
		}
		// The last pickup adds one RewardScreen under GuiCamera and turns off game input.
		RewardScreen screen = Object.FindObjectsOfType<RewardScreen>().Single();
		Assert.Same(p.Find("GuiCamera").transform, screen.transform.parent);
		Assert.False(GuiController.HandleInputs);
		Transform present = screen.transform.Find("Present");
		p.Frames(30);
		Assert.InRange(present.localEulerAngles.y, 100f, 315f);
		// The first tap leaves the Present in place, and 40 frames later its scale is no longer
		// one. The second tap shows "10 coins Won!" and turns input back on.
		p.Do("tap RewardScreen(Clone)/Present");
		Assert.True(present);
		p.Frames(40);
		Assert.NotEqual(Vector3.one, present.localScale);
		p.Do("tap RewardScreen(Clone)/Present");
		Assert.Equal("10 coins Won!", screen.coinsText.text);
		Assert.True(GuiController.HandleInputs);
		// Fifty frames later the score is 10, five new search items exist with matching text, and
		// SearchItemGUI has one child. After 200 more frames the screen is destroyed.
		p.Frames(50);
		Assert.Equal(10f, Scoring.score.value);
		Assert.Equal(5, Items(p, true).Length);
		Assert.Equal("5 items left", p.Text("Items/ItemsLeft"));
		Assert.Equal(1, p.Find("SearchItemGUI").transform.childCount);
		p.Frames(200);
		Assert.False(screen);
		p.Clean();
	}

	[Fact]
	public void TheCarGiftWantsMoreCoinsThenAwardsAVehicle()
	{
		// With 70 coins the gift asks for 30 more. With 150 it takes 100, leaving 50, which
		// matches the same price.
		Play poor = new Play(savedGame: "70\n");
		poor.Do("tap CarGift");
		TextMesh gift = poor.Get<CarGift>("CarGift").giftText;
		Assert.Equal("30 More Coins", gift.text);
		Assert.True(gift.gameObject.activeSelf);
		poor.Frames(50);
		// The gift text fades by frame 50 and is hidden by frame 110.
		Assert.True(gift.color.a < 1f);
		poor.Frames(60);
		Assert.False(gift.gameObject.activeSelf);
		poor.Clean();

		Play p = new Play(savedGame: "150\n");
		p.Do("tap CarGift");
		p.Frames(50);
		Assert.Equal(50f, Scoring.score.value);
		RewardScreen screen = Object.FindObjectsOfType<RewardScreen>().Single();
		Assert.Equal(RewardScreen.RewardTypes.Vehicle, screen.RewardType);
		p.Frames(30);
		p.Do("tap RewardScreen(Clone)/Present");
		AutoController won = screen.GetComponentInChildren<AutoController>();
		Assert.NotNull(won);
		// The won vehicle's name, without "(Clone)", is written to game.dat.
		Assert.Contains(won.name.Replace("(Clone)", ""), File.ReadAllLines(Path.Combine(p.DataPath, "game.dat")));
		p.Frames(30);
		Assert.True(won.transform.localScale.x > 3f);
		float yaw = won.transform.localEulerAngles.y;
		p.Frames(60);
		// The spin eases in: a quarter into it, it has turned far less than a quarter turn.
		Assert.InRange((won.transform.localEulerAngles.y - yaw + 360f) % 360f, 1f, 45f);
		// The screen cannot close until canClose turns true. Tapping the won car's Trigger then
		// destroys it.
		Assert.False(screen.canClose);
		p.Until(() => screen.canClose, 200);
		p.Do("tap RewardScreen(Clone)/" + won.name + "/Trigger");
		Assert.False(screen);
		p.Clean();
	}

	[Fact]
	public void TheAdCoinShowsAfterTwoMinutesAndATapOnItAddsTenCoins()
	{
		Play p = new Play();
		Renderer coin = p.Get<Renderer>("AdCoin/Coin");
		Assert.False(coin.enabled);
		// The coin stays hidden through 119 × 60 frames and shows within 80 more. A tap hides it,
		// logs a rewarded video show, and adds 10 coins within 50 frames.
		p.Frames(119 * 60);
		Assert.False(coin.enabled);
		p.Frames(80);
		Assert.True(coin.enabled);
		p.Do("tap AdCoin");
		Assert.False(coin.enabled);
		Assert.Contains(p.Log, l => l.StartsWith("Advertisement.Show(rewardedVideo)"));
		p.Frames(50);
		Assert.Equal(10f, Scoring.score.value);
		p.Clean();
	}
}

public class ScoreRuleTests
{
	/// <summary>
	/// Repeats Play's data reset without building the scene: a new temp folder, the data path
	/// variable and a cleared GameData instance. getInstance then loads from the given file text,
	/// or from no file when it is null.
	/// </summary>
	static GameData Fresh(string file)
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-data-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		if (file != null) File.WriteAllText(Path.Combine(dir, "game.dat"), file);
		System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
		typeof(GameData).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		return GameData.getInstance();
	}

	[Fact]
	public void SaveFileHoldsCoinsThenVehiclesWithoutClone()
	{
		// With no file the coins start at 0. addVehicle drops "(Clone)", and the file holds the
		// coins and then one name per line.
		GameData d = Fresh(null);
		Assert.Equal(0, d.coins);
		Assert.False(d.isVehicleOwned("VanGreen"));
		d.coins = 42;
		d.addVehicle("VanGreen(Clone)");
		Assert.True(d.isVehicleOwned("VanGreen"));
		Assert.Equal(new string[] { "42", "VanGreen" }, File.ReadAllLines(Path.Combine(Application.persistentDataPath, "game.dat")));

		// A first line that is not a number gives 0 coins. Lookups ignore "(Clone)", and the empty
		// name is not owned, even with a blank line in the file.
		GameData e = Fresh("lots\nBusYellow\n\nMiniBlue\n");
		Assert.Equal(0, e.coins);
		Assert.True(e.isVehicleOwned("BusYellow(Clone)"));
		Assert.True(e.isVehicleOwned("MiniBlue"));
		Assert.False(e.isVehicleOwned(""));
	}

	[Fact]
	public void ScorePulsesInflatingDeflatingNormalAndHoldsThePeakOnANewAdd()
	{
		new Play();
		Score s = Scoring.score;
		// A second add while the score inflates sets angle to 1, so the pulse stays at its peak.
		// Deflating follows within 5 updates and Normal within 70, with the scale near 0.9.
		s.add(1);
		s.update();
		Assert.Equal(ScoreState.Inflating, s.state);
		for (int i = 0; i < 10; i++) s.update();
		s.add(1);
		s.update();
		Assert.Equal(1f, s.angle);
		for (int i = 0; i < 5 && s.state == ScoreState.Inflating; i++) s.update();
		Assert.Equal(ScoreState.Deflating, s.state);
		for (int i = 0; i < 70 && s.state == ScoreState.Deflating; i++) s.update();
		Assert.Equal(ScoreState.Normal, s.state);
		Assert.Equal(0.9f, s.go.transform.localScale.x, 1);
	}

	[Fact]
	public void PrizeStaysSleepingUntilItsUpdateThenLandsAfterItsFlight()
	{
		Play p = new Play();
		Prize prize = Scoring.prizes[3];
		// After start the prize stays Sleeping until its own update makes it Moving at IconX's
		// height. After 46 frames it is Sleeping again and the score holds 4.
		prize.start(p.Find("Dashboard/IconX"), 4, 2);
		Assert.Equal(PrizeState.Sleeping, prize.state);
		prize.update();
		Assert.Equal(PrizeState.Moving, prize.state);
		Assert.Equal(p.Find("Dashboard/IconX").transform.position.y, prize.go.transform.position.y, 3);
		p.Frames(46);
		Assert.Equal(PrizeState.Sleeping, prize.state);
		Assert.Equal(4f, Scoring.score.value);
	}
}
