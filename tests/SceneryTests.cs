/*
 * Runs the scenery in a fresh game: truck banners, decorations placed and freed around the camera,
 * stop lights, and smaller behaviours. The rule tests check the ThreeLiners rotation and the
 * search order of the smoke cloud pool on their own.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests
{
	[Fact]
	public void TheTruckBannerShowsTheNextSloganEveryFiveSeconds()
	{
		Play p = new Play();
		// The three text rows of VanGreen's banner are read together, joined with "|", so one
		// comparison covers all of them.
		TextMesh[] rows = Enumerable.Range(1, 3).Select(i => p.Get<TextMesh>("VanGreen/Complex/Banner/Row" + i)).ToArray();
		// All rows are empty through 280 frames and filled by frame 310. After 300 more frames the
		// joined text differs. MiniYellow's banner stays empty throughout.
		p.Frames(280);
		Assert.All(rows, r => Assert.Equal("", r.text));
		p.Frames(30);
		string first = string.Join("|", rows.Select(r => r.text));
		Assert.NotEqual("||", first);
		p.Frames(300);
		Assert.NotEqual(first, string.Join("|", rows.Select(r => r.text)));
		Assert.Equal("", p.Text("MiniYellow/Complex/Banner/Row1"));
		p.Clean();
	}

	[Fact]
	public void DecorationsArePlacedAheadOfTheCameraAndFreedBehindIt()
	{
		Play p = new Play();
		DecoController deco = p.Get<DecoController>("Game");
		Transform cam = Camera.main.transform;
		// Waits up to 60 frames for the first decoration to become active.
		p.Until(() => deco.dgobs.Any(g => g.activeSelf), 60);
		GameObject one = deco.dgobs.First(g => g.activeSelf);
		Vector3 d = one.transform.position - cam.position;
		// A placed decoration lies 24 to 29 units from the camera on the x-z plane, at height
		// -0.05.
		Assert.InRange(new Vector2(d.x, d.z).magnitude, 24f, 29f);
		Assert.Equal(-0.05f, one.transform.position.y, 3);
		p.Frames(120);
		GameObject[] placed = deco.dgobs.Where(g => g.activeSelf).ToArray();
		// The object named wolken turns at 0.4 degrees of yaw per unit of Time.time, checked to
		// one decimal place.
		Assert.Equal(0.4f * Time.time, p.Find("wolken").transform.eulerAngles.y, 1);

		// Moving the car 70 units along z leaves the earlier decorations behind the camera during
		// the next 300 frames.
		p.Car("MiniYellow").transform.position = new Vector3(0, 0, 70);
		p.Frames(300);
		// Each was freed once far behind, and may have been placed ahead again since.
		foreach (GameObject g in placed)
			Assert.True(!g.activeSelf || Camera.main.WorldToViewportPoint(g.transform.position).z >= -4f);
		// Any decoration still active has been placed again, now beyond z = 50.
		Assert.All(placed, g => Assert.True(!g.activeSelf || g.transform.position.z > 50f));
		p.Clean();
	}

	[Fact]
	public void EveryStopLightChangesItsLight()
	{
		Play p = new Play();
		StopLightController[] lights = p.Get<SceneController>("Game").stopLights;
		// Each of the three lights starts with child 0 lit. After 190 frames every one is in phase
		// 1, with child 0 off and child 1 lit.
		Assert.Equal(3, lights.Length);
		Assert.All(lights, l => Assert.True(l.transform.GetChild(0).GetComponent<Renderer>().enabled));
		p.Frames(190);
		Assert.All(lights, l => Assert.Equal(1, l.phase));
		Assert.All(lights, l => Assert.False(l.transform.GetChild(0).GetComponent<Renderer>().enabled));
		Assert.All(lights, l => Assert.True(l.transform.GetChild(1).GetComponent<Renderer>().enabled));
		p.Clean();
	}

	[Fact]
	public void SmallBehavioursSpinOrbitRepositionAndMeasure()
	{
		Play p = new Play();
		// A coin is any Item not tagged SearchItem. Over 60 frames it turns 90 degrees, modulo
		// 360.
		Item coin = p.Find("Items").GetComponentsInChildren<Item>().First(i => i.tag != "SearchItem");
		float yaw = coin.transform.eulerAngles.y;
		p.Frames(60);
		Assert.Equal((yaw + 90f) % 360f, coin.transform.eulerAngles.y, 0);

		RenderScript rs = p.Get<RenderScript>("Billboard");
		// After the main camera moves to x = -40, the render camera keeps its distance to the
		// rendered object. It sits on the lower-x side of the object, and the quad faces roughly
		// +x.
		float range = Vector3.Distance(rs.renderCam.transform.position, rs.renderObject.transform.position);
		Camera.main.transform.position = new Vector3(-40, 5, 20);
		p.Frames(1);
		Assert.Equal(range, Vector3.Distance(rs.renderCam.transform.position, rs.renderObject.transform.position), 3);
		Assert.True(rs.renderCam.transform.position.x < rs.renderObject.transform.position.x);
		Assert.True(Vector3.Dot(rs.renderQuad.transform.forward, Vector3.right) > 0.9f);

		Transform stick = p.Find("JoystickCanvas/Joystick").transform;
		// After a resize to 1000 by 600, the joystick sits at local position (150, 150, 0).
		p.Do("resize 1000 600");
		Assert.Equal(new Vector3(150, 150, 0), stick.localPosition);

		TextMesh tm = p.Get<TextMesh>("Dashboard/FPS");
		tm.text = "12345";
		// The expected width is 5 × 6 × 0.3 × 0.1 = 0.09, compared to four decimal places.
		Assert.Equal(5 * 6f * 0.3f * 0.1f, TextMeshTools.GetWidth(tm), 4);
		p.Clean();
	}
}

public class SceneryRuleTests
{
	[Fact]
	public void ThreeLinersShowEverySloganOnceACycleAndWrap()
	{
		// NewScene gives ThreeLiners a scene without building the whole game.
		Player.NewScene();
		ThreeLiners t = new ThreeLiners();
		// getItem fails before createList has filled items.
		Assert.ThrowsAny<System.Exception>(() => t.getItem(1));
		t.createList();
		int n = t.items.GetLength(0);
		System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
		string[] order = new string[n];
		// n steps of 1 return each slogan exactly once, which the sorted comparison with the items
		// table checks. The next step of 1 wraps to order[0], and a step of 2 from there lands on
		// order[2].
		for (int i = 0; i < n; i++)
		{
			ThreeLiner l = t.getItem(1);
			order[i] = l.row1 + "|" + l.row2 + "|" + l.row3;
		}
		System.Collections.Generic.List<string> all = new System.Collections.Generic.List<string>();
		for (int i = 0; i < n; i++) all.Add(t.items[i, 0] + "|" + t.items[i, 1] + "|" + t.items[i, 2]);
		all.Sort(); string[] sorted = (string[])order.Clone(); System.Array.Sort(sorted);
		Assert.Equal(all.ToArray(), sorted);
		ThreeLiner again = t.getItem(1);
		Assert.Equal(order[0], again.row1 + "|" + again.row2 + "|" + again.row3);
		ThreeLiner third = t.getItem(2);
		Assert.Equal(order[2], third.row1 + "|" + third.row2 + "|" + third.row3);
	}

	[Fact]
	public void SmokePoolSearchResumesAtTheLastAndGivesNoneWhenAllAreBusy()
	{
		// With every cloud active except 5 and 7 and pos at 6, the search starts after pos. It
		// takes 7 and pos becomes 7. The next search wraps round to 5. The third finds nothing, so
		// pos stays 5. Since every item is now awake, the count of 20 is the pool size.
		new Play();
		SmokeItem[] items = Smoking.clouds.items;
		foreach (SmokeItem s in items) s.sm.setState(SmokeState.Active);
		items[5].sm.setState(SmokeState.Asleep);
		items[7].sm.setState(SmokeState.Asleep);
		Smoking.clouds.pos = 6;
		GameObject src = GameObject.Find("Autos/MiniYellow");
		Smoking.startSmoke(SmokeType.Cloud, src, 1, 0.1f, 0.3f, 20, Color.white);
		Assert.Equal(SmokeState.Wakeup, items[7].sm.state);
		Assert.Equal(7, Smoking.clouds.pos);
		Smoking.startSmoke(SmokeType.Cloud, src, 1, 0.1f, 0.3f, 20, Color.white);
		Assert.Equal(SmokeState.Wakeup, items[5].sm.state);
		Smoking.startSmoke(SmokeType.Cloud, src, 1, 0.1f, 0.3f, 20, Color.white);
		Assert.Equal(5, Smoking.clouds.pos);
		Assert.Equal(20, items.Count(s => s.sm.state != SmokeState.Asleep));
	}
}
