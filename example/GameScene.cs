// The scene the Unity editor held for the game, built in code for the engine stand-in: every
// object, path, tag, layer, collider, component and public field the scripts look up, and the
// prefabs, with blank placeholder art. The example and the tests build it here, so there is one
// scene.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds every object of the scene in code, and also the prefabs that the menu, items, scoring,
/// smoke and goal arrow copy from. Build is the only public entry; the other methods are helpers it
/// calls in a fixed order, and they share the two lamp materials held in static fields.
/// </summary>
public static class GameScene
{
	/// <summary>The GUI camera sits this high, away from the world, looking along +z.</summary>
	public const float GuiY = 5000f;

	/// <summary>A point of the GUI at depth 1 in front of the GUI camera, where x spans -8.9..8.9 and y -5..5.</summary>
	public static Vector3 G(float x, float y, float z = 1f) { return new Vector3(x, GuiY + y, z); }

	/// <summary>
	/// Opaque white, so a sprite tinted with it shows its art's own colours, unchanged.
	/// </summary>
	static readonly Color Blank = new Color(1, 1, 1, 1);
	/// <summary>
	/// Set at the start of each Build, before BuildAutos calls Lamps. Every vehicle's head and
	/// brake lamps share these two materials, the menu's vehicle prefabs included.
	/// </summary>
	static Material lampOff, lampOn;

	/// <summary>Starts a fresh scene and builds the whole of it; Awake runs at the end, as on a scene load.</summary>
	public static void Build()
	{
		// Starts a new scene and opens the load that Player.EndLoad closes at the end of Build.
		// Every object made between the two calls belongs to this build.
		Player.NewScene();
		Player.BeginLoad();
		// The materials are made afresh on each Build, so a second Build does not reuse the
		// previous scene's lamp materials.
		lampOff = new Material { name = "LampOff", color = new Color(0.3f, 0.3f, 0.3f, 1) };
		lampOn = new Material { name = "LampOn", color = new Color(1, 1, 0.8f, 1) };

		// The game object first, so that GameController.Start runs before the other Starts.
		GameObject game = new GameObject("Game");
		// All thirteen controllers sit on the one "Game" object. GameController is added before
		// the others, so it comes first among them.
		GameController gcon = game.AddComponent<GameController>();
		CarsController cars = game.AddComponent<CarsController>();
		AudioController audio = game.AddComponent<AudioController>();
		GuiController gui = game.AddComponent<GuiController>();
		GuiDialogs dialogs = game.AddComponent<GuiDialogs>();
		GuiChatroom chat = game.AddComponent<GuiChatroom>();
		CrowdController crowd = game.AddComponent<CrowdController>();
		DecoController deco = game.AddComponent<DecoController>();
		CameraController camCon = game.AddComponent<CameraController>();
		SceneController sceneCon = game.AddComponent<SceneController>();
		ScoringController scoring = game.AddComponent<ScoringController>();
		SmokingController smoking = game.AddComponent<SmokingController>();
		RoadMap roadmap = game.AddComponent<RoadMap>();
		// GameController gets the very same component instances that were just added, not copies.
		// The two lines together fill ten references.
		gcon.carsCon = cars; gcon.audioCon = audio; gcon.guiCon = gui; gcon.guiDial = dialogs; gcon.crowdCon = crowd;
		gcon.decoCon = deco; gcon.camCon = camCon; gcon.sceneCon = sceneCon; gcon.scoreCon = scoring; gcon.smokeCon = smoking;

		// Two ObjectInfo markers under Game, both at the origin and both typed Car, with no
		// ObjectController. They differ only in the labels "none" and "car".
		Info(Obj("ObjectNone", game.transform, Vector3.zero), ObjectType.Car, "none", null);
		Info(Obj("ObjectCar", game.transform, Vector3.zero), ObjectType.Car, "car", null);

		// Cameras: the main one, the sky, the GUI and the one that TouchManager casts through.
		Camera main = Cam("Main Camera", new Vector3(0, 3, -8), 60f);
		// The MainCamera tag is what lets Camera.main find this camera.
		main.tag = "MainCamera";
		// Placed 3 up and 8 behind the origin, then tilted 10 degrees down toward the road.
		main.transform.rotation = Quaternion.Euler(10, 0, 0);
		// A far plane of 400 still takes in the mountains, which sit at z 300, about 308 units in
		// front of the camera at z -8.
		main.farClipPlane = 400f;
		// The sky camera stays at the origin; the GameController reaches it through
		// camCon.skyCamera.
		Camera sky = Cam("SkyCamera", Vector3.zero, 60f);
		// Orthographic, 10 units high: the GUI code lays out in 17.8 x 10 units (8.9 at 16:9) at
		// depth 1, and casts only 2 units for dialog buttons.
		Camera guiCam = Cam("GuiCamera", new Vector3(0, GuiY, 0), 60f);
		guiCam.orthographic = true;
		guiCam.orthographicSize = 5f;
		// The GUI objects lie at depth 0 to about 1.1 in front of this camera, far inside its
		// 100-unit range.
		guiCam.farClipPlane = 100f;
		// Sits 2000 above the GUI camera, so none of the GUI objects fall in its view. Only
		// objects placed relative to it, such as AdCoin in BuildItems, are seen and cast against
		// through it.
		Camera touchCam = Cam("TouchCamera", new Vector3(0, GuiY + 2000, 0), 60f);

		// World, audio, vehicles, crowd and homes come first. BuildAutos needs sceneCon so that it
		// can hand the bus to it as theBus.
		BuildWorld(sceneCon, deco);
		BuildAudio();
		// Scene vehicles get ids 1 to 4 in Specs order; the returned array is passed on to
		// BuildMenu.
		GameObject[] vehicles = BuildAutos(sceneCon);
		BuildCrowd(crowd, sceneCon);
		BuildHomes();

		// Controllers' references.
		cars.mainCamera = main; cars.guiCamera = guiCam; cars.camCon = camCon; cars.guiCon = gui; cars.guiCon2 = dialogs; cars.roadmap = roadmap;
		// The goal arrow is a prefab asset, not an object in the scene.
		cars.arrowPrefab = Arrow();
		// Lowers each car's centre of mass by 0.2 and leaves its scale at one.
		cars.centerMass = new AutoCenterMass { shift = new Vector3(0, -0.2f, 0), scale = Vector3.one };
		camCon.mainCamera = main; camCon.skyCamera = sky; camCon.decorator = deco;
		// The school has no parent, so its local position (-20, 0, 100) is also its world
		// position.
		sceneCon.theSchool = Obj("School", null, new Vector3(-20, 0, 100)).AddComponent<SchoolController>();
		Info(sceneCon.theSchool.gameObject, ObjectType.School, "School", null);
		// A box 4 high centred at y 2 runs from 0 to 4, so it stands on the ground's top.
		Solid(sceneCon.theSchool.gameObject, "Building", new Vector3(0, 2, 0), new Vector3(8, 4, 8));
		crowd.sc = sceneCon;
		dialogs.guiCamera = guiCam; dialogs.mainCamera = main;
		gui.guiCamera = guiCam; gui.mainCamera = main;
		scoring.guiCamera = guiCam; scoring.mainCamera = main;
		smoking.mainCamera = main;

		// The GUI is built after the camera settings above, because BuildDashboard converts a
		// screen point through the GUI camera's orthographic size.
		BuildDashboard(gui, cars, guiCam);
		BuildTrees(game.transform);
		BuildPanels(game.transform);
		BuildChat(chat, game.transform);
		BuildScoring(scoring);
		BuildSmoke(smoking);
		BuildItems(cars, guiCam, touchCam);
		BuildMenu(gui, cars, vehicles);
		BuildSmallBehaviours(main);
		// Closes the load opened at the start. Every component and field was set above, before
		// this point.
		Player.EndLoad();
		// The canvases' first layout, as the player does it on start.
		Player.Resize(Screen.width, Screen.height);
	}

	// ------------------------------------------------------------------ helpers

	static GameObject Obj(string name, Transform parent, Vector3 localPos)
	{
		// The object is made with no parent; a parent is set only when one is given.
		GameObject go = new GameObject(name);
		// With worldPositionStays false the object keeps local values, so the next line's
		// localPosition is measured from the parent. With no parent, that localPosition is the
		// world position.
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = localPos;
		return go;
	}

	static Camera Cam(string name, Vector3 pos, float fov)
	{
		// Every camera made here starts as a perspective camera with the given field of view. Only
		// the GUI camera is switched to orthographic afterwards.
		Camera c = Obj(name, null, pos).AddComponent<Camera>();
		c.fieldOfView = fov;
		return c;
	}

	static SpriteRenderer Sprite(string name, Transform parent, Vector3 localPos)
	{
		// Each sprite renderer gets its own empty Sprite, named after its object, and the white
		// tint.
		SpriteRenderer sr = Obj(name, parent, localPos).AddComponent<SpriteRenderer>();
		sr.sprite = new Sprite { name = name };
		sr.color = Blank;
		return sr;
	}

	static MeshRenderer Mesh(string name, Transform parent, Vector3 localPos)
	{
		// Adds only the renderer: no mesh and no material are set.
		return Obj(name, parent, localPos).AddComponent<MeshRenderer>();
	}

	/// <summary>A text line; with a shadow name, a child of that name shows the same text behind it.</summary>
	static TextMesh Text(string name, Transform parent, Vector3 localPos, string text, float size, params string[] shadows)
	{
		// The text object gets a MeshRenderer next to its TextMesh, and each shadow child gets one
		// too.
		GameObject go = Obj(name, parent, localPos);
		go.AddComponent<MeshRenderer>();
		TextMesh tm = go.AddComponent<TextMesh>();
		tm.text = text; tm.characterSize = size;
		foreach (string s in shadows)
		{
			// Each shadow sits 0.02 right, 0.02 down and 0.01 further along +z than its text, so
			// seen from the GUI camera (looking along +z) it lies just behind and below. It copies
			// the text and size and is drawn in black at 0.8 alpha.
			GameObject sh = Obj(s, go.transform, new Vector3(0.02f, -0.02f, 0.01f));
			sh.AddComponent<MeshRenderer>();
			TextMesh st = sh.AddComponent<TextMesh>();
			st.text = text; st.characterSize = size; st.color = new Color(0, 0, 0, 0.8f);
		}
		return tm;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		// The collider is centred and sized in the object's local space. A trigger is not solid
		// and only reports overlaps.
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.center = center; b.size = size; b.isTrigger = trigger;
		return b;
	}

	/// <summary>An obstacle on a layer of the given name.</summary>
	static BoxCollider Solid(GameObject go, string layer, Vector3 center, Vector3 size)
	{
		// The layer is looked up by name before the solid (non-trigger) box is added.
		go.layer = LayerMask.NameToLayer(layer);
		return Box(go, center, size, false);
	}

	static ButtonInfo Button(GameObject go, string tag, ButtonType type, int id)
	{
		// The tag set here is what the dialog and GUI code match taps against, for example
		// TreeHomeButton or BubblesButton.
		go.tag = tag;
		// A default flat 1 x 1 x 0.02 box is added only when the object has no collider yet. This
		// keeps the capsules of PanelButton and BubbleButton, the box of Node and the PushOn box
		// of Area.
		if (go.GetComponent<Collider>() == null) Box(go, Vector3.zero, new Vector3(1, 1, 0.02f), false);
		ButtonInfo bi = go.AddComponent<ButtonInfo>();
		bi.type = type; bi.id = id;
		return bi;
	}

	static ObjectInfo Info(GameObject go, ObjectType type, string label, ObjectController oc)
	{
		// Ties a type, a label and an optional ObjectController to the object; oc is null
		// everywhere except for homes.
		ObjectInfo oi = go.AddComponent<ObjectInfo>();
		oi.type = type; oi.label = label; oi.oc = oc;
		return oi;
	}

	/// <summary>Sprites named prefix+n for each n, as the nine-patch frames name them.</summary>
	static void Patches(Transform parent, string prefix, params int[] ns)
	{
		// For example, prefix "p" with 1, 2, 3 gives the sibling sprites p1, p2 and p3, all at the
		// parent's origin.
		foreach (int n in ns) Sprite(prefix + n, parent, Vector3.zero);
	}

	/// <summary>A patch whose look is made of child sprites (PanelPatch).</summary>
	static void PatchGroups(Transform parent, string prefix, params int[] ns)
	{
		// Each patch is an object named prefix+n with one child sprite named "s", rather than a
		// sprite of its own.
		foreach (int n in ns) Sprite("s", Obj(prefix + n, parent, Vector3.zero).transform, Vector3.zero);
	}

	static GameObject Prefab(GameObject root)
	{
		// Marks the root as an asset, then returns the same object so that calls can chain, as in
		// Prefab(a) or Prefab(Vehicle(...)).
		Player.MakeAsset(root);
		return root;
	}

	// ------------------------------------------------------------------ world

	static void BuildWorld(SceneController sc, DecoController deco)
	{
		// The ground's top is at y = 0 under x -62..62 and z -52..192.
		Solid(Obj("Ground", null, Vector3.zero), "Ground", new Vector3(0, -0.5f, 70), new Vector3(124, 1, 244));

		// Roads: pieces every unit along the streets x = -40, 0, 40 and z = 0, 40, 80, 120, 160, so
		// that at a crossing a side probe of AutoController.findRoadsAhead (1.25 aside) lies nearest
		// to the cross street's piece.
		GameObject roads = Obj("Roads", null, Vector3.zero);
		// Three north-south streets with pieces at z = -50, -49, ..., 180, that is 231 each and
		// 693 in all. Each has yaw 0, so it faces along z.
		foreach (float x in new float[] { -40, 0, 40 })
			for (float z = -50; z <= 180; z += 1) Road(roads.transform, new Vector3(x, 0, z), 0);
		foreach (float z in new float[] { 0, 40, 80, 120, 160 })
			for (float x = -56; x <= 56; x += 1) if (x != -40 && x != 0 && x != 40) Road(roads.transform, new Vector3(x, 0, z), 90);

		// A wall at the south end of the middle street.
		Solid(Obj("Wall", null, new Vector3(0, 0, -45)), "Structure", new Vector3(0, 1, 0), new Vector3(10, 2, 1));

		// Three stop lights at (3, 0, 37), (3, 0, 77) and (3, 0, 117): beside the middle street, 3
		// units short of the crossings at z 40, 80 and 120.
		GameObject lights = Obj("StopLights", null, Vector3.zero);
		for (int i = 0; i < 3; i++)
		{
			GameObject sl = Obj("StopLight" + (i + 1), lights.transform, new Vector3(3, 0, 37 + 40 * i));
			sl.AddComponent<StopLightController>();
			// The Red, Yellow and Green meshes are siblings, all 3 units up at the same spot.
			foreach (string c in new string[] { "Red", "Yellow", "Green" }) Mesh(c, sl.transform, Vector3.up * 3);
		}

		// Two stops on the east street, 40 apart, and two gas stations.
		GameObject stops = Obj("BusStops", null, Vector3.zero);
		// The stops at z 20 and 60 sit at x 43, 3 east of the east street. The first one is level
		// with the bus's start at (40, 0, 20).
		foreach (float z in new float[] { 20, 60 })
		{
			GameObject st = Obj("BusStop" + z, stops.transform, new Vector3(43, 0, z));
			st.layer = LayerMask.NameToLayer("Trigger");
			st.AddComponent<BusStopController>();
			// The trigger box is centred 2 west of the stop, at x 41. Being 3 wide, it covers x
			// 39.5..42.5, so it reaches onto the street, and it runs 6 along z and 0..2 in height.
			Box(st, new Vector3(-2, 1, 0), new Vector3(3, 2, 6), true);
			Info(st, ObjectType.BusStop, "Bus Stop", null);
		}
		GameObject gases = Obj("GasStations", null, Vector3.zero);
		// One gas station lies on the middle street at z 15 and one on the west street at z 60,
		// each with a 6 x 2 x 6 trigger box resting on the ground.
		foreach (Vector3 p in new Vector3[] { new Vector3(0, 0, 15), new Vector3(-40, 0, 60) })
		{
			GameObject gs = Obj("GasStation" + p.z, gases.transform, p);
			gs.layer = LayerMask.NameToLayer("Trigger");
			gs.AddComponent<GasStationController>();
			Box(gs, new Vector3(0, 1, 0), new Vector3(6, 2, 6), true);
			Info(gs, ObjectType.GasStation, "Gas Station", null);
		}

		GameObject tree = Obj("LeafTree", null, new Vector3(-8, 0, 30));
		Info(tree, ObjectType.LeafTree, "Tree", null);
		// A solid trunk 1 x 4 x 1 on the Woods layer, standing on the ground.
		Solid(tree, "Woods", new Vector3(0, 2, 0), new Vector3(1, 4, 1));

		GameObject decorators = Obj("Decorators", null, Vector3.zero);
		// Twelve decorators, named Deco01 to Deco12 by the "00" format. They start inactive; deco
		// and camCon hold them.
		deco.dgobs = new GameObject[12];
		for (int i = 0; i < deco.dgobs.Length; i++)
		{
			deco.dgobs[i] = Obj("Deco" + (i + 1).ToString("00"), decorators.transform, Vector3.zero);
			deco.dgobs[i].AddComponent<MeshRenderer>();
			deco.dgobs[i].SetActive(false);
		}
		// The clouds float 60 up over z 70, the middle of the ground; the mountains sit at z 300,
		// beyond the ground's far edge at 192. Both start inactive.
		deco.wolken = Obj("wolken", null, new Vector3(0, 60, 70));
		Mesh("Clouds", deco.wolken.transform, Vector3.zero);
		deco.wolken.SetActive(false);
		deco.berge = Obj("berge", null, new Vector3(0, 0, 300));
		Mesh("Mountains", deco.berge.transform, Vector3.zero);
		deco.berge.SetActive(false);
	}

	static void Road(Transform parent, Vector3 pos, float yaw)
	{
		// childCount is read before Obj adds the piece, so names run RoadK000, RoadK001, ... in
		// creation order. From the 1000th piece on the format gives four digits, for example
		// RoadK1000.
		GameObject r = Obj("RoadK" + parent.childCount.ToString("000"), parent, pos);
		// The rotation is set in world terms; since Roads sits at the origin unrotated, this
		// equals the local rotation.
		r.transform.rotation = Quaternion.Euler(0, yaw, 0);
	}

	static void BuildAudio()
	{
		GameObject audios = Obj("Audios", null, Vector3.zero);
		// Twenty-one bus sounds and four tank sounds. Each becomes a child of "Bus" or "Tank" with
		// an AudioSource that has no clip assigned here.
		string[] bus = { "BusDoorsOpen10", "BusDoorsOpen11", "BusDoorsOpen12", "BusDoorsOpen20", "BusDoorsClose10", "BusDoorsClose11", "BusDoorsClose12",
			"BusDoorsClose20", "BusDoorsClose30", "BusMotorStart10", "BusMotorStart11", "BusMotorStart12", "BusMotorStop10", "BusMotorIdling10",
			"BusMotorIdling11", "BusMotorRunning10", "BusMotorBrake10", "BusMotorBrake11", "BusMotorBraking10", "BusGuyEnters10", "BusGuyLeaves10" };
		string[] tank = { "TankFillUp10", "TankFillUp11", "TankFillUp12", "TankFillFull10" };
		GameObject b = Obj("Bus", audios.transform, Vector3.zero), t = Obj("Tank", audios.transform, Vector3.zero);
		foreach (string n in bus) Obj(n, b.transform, Vector3.zero).AddComponent<AudioSource>();
		foreach (string n in tank) Obj(n, t.transform, Vector3.zero).AddComponent<AudioSource>();
		// An empty AudiosNew object under a separate SceneDynamic root.
		Obj("AudiosNew", Obj("SceneDynamic", null, Vector3.zero).transform, Vector3.zero);
	}

	// ------------------------------------------------------------------ vehicles

	class AutoSpec
	{
		/// <summary>
		/// One row of Specs, read both by BuildAutos for the scene and by BuildMenu for the menu's
		/// prefabs.
		/// </summary>
		public string name;
		public AutoType type;
		public Vector3 pos;
		public float length, width, speed;
	}

	/// <summary>
	/// Four vehicles, all at crossings or on streets: the yellow mini at the origin crossing, the
	/// van on the west street, the bus on the east street at the first stop and the blue mini at
	/// (0, 0, 100).
	/// </summary>
	static readonly AutoSpec[] Specs =
	{
		new AutoSpec { name = "MiniYellow", type = AutoType.Mini, pos = new Vector3(0, 0, 0), length = 3.2f, width = 1.6f, speed = 6f },
		new AutoSpec { name = "VanGreen", type = AutoType.Van, pos = new Vector3(-40, 0, 10), length = 4.4f, width = 1.9f, speed = 5f },
		new AutoSpec { name = "BusYellow", type = AutoType.Bus, pos = new Vector3(40, 0, 20), length = 8f, width = 2.2f, speed = 5f },
		new AutoSpec { name = "MiniBlue", type = AutoType.Mini, pos = new Vector3(0, 0, 100), length = 3.2f, width = 1.6f, speed = 6f },
	};

	static GameObject[] BuildAutos(SceneController sc)
	{
		GameObject autos = Obj("Autos", null, Vector3.zero);
		Obj("AutoGoals", null, Vector3.zero);
		// The array index plus one becomes the vehicle id, 1 to 4.
		GameObject[] list = new GameObject[Specs.Length];
		for (int i = 0; i < Specs.Length; i++)
		{
			list[i] = Vehicle(Specs[i], i + 1, sc);
			// Autos sits at the origin unrotated, so each localPosition set next equals the world
			// position given in Specs.
			list[i].transform.SetParent(autos.transform, false);
			list[i].transform.localPosition = Specs[i].pos;
		}
		return list;
	}

	static GameObject Vehicle(AutoSpec spec, int id, SceneController sc)
	{
		GameObject root = new GameObject(spec.name);
		root.layer = LayerMask.NameToLayer("Car");
		Transform t = root.transform;
		// Half the length places bumpers, wheels, lamps and shadows; for the bus, length 8 gives
		// half 4.
		float half = spec.length * 0.5f;
		AutoController ac = root.AddComponent<AutoController>();
		root.AddComponent<Rigidbody>();
		// The solid body is width x 1 x length and centred 0.7 up, so it spans y 0.2..1.2.
		Box(root, new Vector3(0, 0.7f, 0), new Vector3(spec.width, 1f, spec.length), false);

		ac.id = id;
		// Reverse is capped at half the forward speed. For a mini at speed 6 the limit is (-3, 6).
		ac.fore.limit = new Vector2(-spec.speed * 0.5f, spec.speed);
		ac.turn.limit = new Vector2(-60f, 60f);
		// Axles sit at 70% of half the length. For the bus that is +2.8 and -2.8, with the bumpers
		// at +4 and -4.
		ac.positions.wheel = new Vector2(half * 0.7f, -half * 0.7f);
		ac.positions.bumper = new Vector2(half, -half);
		ac.shadows = new AutoShadows();
		ac.shadows.s1.pos = new Vector3(0, 0, half * 0.5f);
		ac.shadows.s2.pos = new Vector3(0, 0, -half * 0.5f);
		// Only the vehicle named VanGreen gets its side banner enabled.
		ac.banner.enabled = spec.name == "VanGreen";
		ac.direction.canChange = true;

		Transform shadow = Obj("Shadow", t, Vector3.zero).transform;
		Sprite("S1", shadow, Vector3.zero);
		Sprite("S2", shadow, Vector3.zero);
		Transform complex = Obj("Complex", t, Vector3.zero).transform;
		// The front light sits at the front bumper, 0.6 up, and starts switched off.
		Obj("Light", Obj("LightsFront", complex, new Vector3(0, 0.6f, half)).transform, Vector3.zero).AddComponent<Light>().enabled = false;
		Obj("Outlet", Obj("Exhaust", complex, new Vector3(0.4f, 0.3f, -half)).transform, Vector3.zero);
		// The banner hangs on the right side just 0.01 outside the body. Its three rows sit at y
		// 0.1, -0.2 and -0.5 below the banner's own origin.
		Transform banner = Obj("Banner", complex, new Vector3(spec.width * 0.5f + 0.01f, 1.2f, 0)).transform;
		for (int r = 1; r <= 3; r++) Text("Row" + r, banner, new Vector3(0, 0.4f - 0.3f * r, 0), "", 0.3f);
		Transform lamps = Obj("Lamps", complex, Vector3.zero).transform;
		// One head lamp pair at the front bumper and one brake lamp pair at the rear bumper, each
		// with a left and a right renderer.
		ac.devs.lights.headLights = new AutoDeviceLight[] { Lamps(lamps, "Head", half) };
		ac.devs.lights.brakeLights = new AutoDeviceLight[] { Lamps(lamps, "Brake", -half) };
		Transform wheels = Obj("Wheels", t, Vector3.zero).transform;
		GameObject[] w = new GameObject[4];
		string[] wn = { "FL", "FR", "RL", "RR" };
		// Even indices (FL, RL) go on the left side, at -width/2; odd ones on the right. Indices 0
		// and 1 are on the front axle and 2 and 3 on the rear.
		for (int i = 0; i < 4; i++)
			w[i] = Mesh(wn[i], wheels, new Vector3(i % 2 == 0 ? -spec.width * 0.5f : spec.width * 0.5f, 0.3f, i < 2 ? half * 0.7f : -half * 0.7f)).gameObject;
		// Only the two front wheels steer, while all four roll.
		ac.wheels.turn = new GameObject[] { w[0], w[1] };
		ac.wheels.roll = w;

		// The vehicle's trigger volume: taps and probes pass through it.
		GameObject trig = Obj("Trigger", t, Vector3.zero);
		// On the Ignore Raycast layer, so ray casts skip this trigger.
		trig.layer = LayerMask.NameToLayer("Ignore Raycast");
		// Only the bus is tagged TriggerBus; vans share the TriggerMini tag with the minis.
		trig.tag = spec.type == AutoType.Bus ? "TriggerBus" : "TriggerMini";
		// The trigger is 0.2 wider and longer than the body and 1.2 high, leaving a 0.1 margin on
		// every side of the solid box.
		Box(trig, new Vector3(0, 0.7f, 0), new Vector3(spec.width + 0.2f, 1.2f, spec.length + 0.2f), true);
		trig.AddComponent<AutoTrigger>().ac = ac;

		// The type picks the one extra controller; a spec type other than Mini, Van or Bus gets
		// none.
		if (spec.type == AutoType.Mini) root.AddComponent<MiniController>();
		if (spec.type == AutoType.Van) root.AddComponent<VanController>();
		if (spec.type == AutoType.Bus)
		{
			BusController bc = root.AddComponent<BusController>();
			bc.sc = sc;
			// BuildMenu passes a null sc, so the menu's bus copy never replaces the scene bus as
			// theBus.
			if (sc != null) sc.theBus = bc;
			// The door sits on the right side, 1 forward. Its leaves hinge at z -0.5 and +0.5 and
			// are offset 0.25 toward each other, so they meet around the door's centre.
			Transform doors = Obj("Doors", complex, new Vector3(spec.width * 0.5f, 0, 1)).transform;
			Mesh("Leaf", Obj("Piv1", doors, new Vector3(0, 0, -0.5f)).transform, new Vector3(0, 1, 0.25f));
			Mesh("Leaf", Obj("Piv2", doors, new Vector3(0, 0, 0.5f)).transform, new Vector3(0, 1, -0.25f));
			Transform people = Obj("People", complex, Vector3.zero).transform;
			// i / 2 is an integer division, so the seats go in pairs at z 2.5, 2.5, 1.5, 1.5, 0.5,
			// 0.5, -0.5, -0.5, -1.5 and -1.5, alternating between x -0.5 and 0.5.
			for (int i = 0; i < 10; i++) Mesh("Seat" + (i + 1), people, new Vector3(i % 2 == 0 ? -0.5f : 0.5f, 1.2f, 2.5f - i / 2));
			// The door sill: a trigger beside the door, its probe sphere clear of the body.
			GameObject sill = Obj("DoorTrigger", complex, new Vector3(spec.width * 0.5f + 0.7f, 0.5f, 1));
			sill.layer = LayerMask.NameToLayer("Trigger");
			// For the bus the sill's centre is at x 1.8, so its 1.2-wide box spans 1.2..2.4. It
			// starts where the vehicle's own trigger (half width 1.1 + 0.1) ends.
			Box(sill, Vector3.zero, new Vector3(1.2f, 1, 1.5f), true);
			BusDoorTrigger bdt = sill.AddComponent<BusDoorTrigger>();
			// The probe object sits 0.3 above the sill's centre; BusDoorTrigger holds it as
			// sphere.
			bdt.sphere = Obj("Probe", sill.transform, new Vector3(0, 0.3f, 0));
			bc.doorTrigger = bdt;
		}
		return root;
	}

	static AutoDeviceLight Lamps(Transform parent, string kind, float z)
	{
		// Every lamp shares the two materials that Build created.
		AutoDeviceLight l = new AutoDeviceLight { materialOff = lampOff, materialOn = lampOn };
		l.renderLeft = Mesh(kind + "L", parent, new Vector3(-0.5f, 0.6f, z));
		l.renderRight = Mesh(kind + "R", parent, new Vector3(0.5f, 0.6f, z));
		// Both sides start with the off material.
		l.renderLeft.material = lampOff;
		l.renderRight.material = lampOff;
		return l;
	}

	/// <summary>The goal arrow: two meshes.</summary>
	static GameObject Arrow()
	{
		GameObject a = new GameObject("GoalArrow");
		// The head sits 0.3 ahead of the shaft along the arrow's local z.
		Mesh("Head", a.transform, new Vector3(0, 0, 0.3f));
		Mesh("Shaft", a.transform, Vector3.zero);
		return Prefab(a);
	}

	// ------------------------------------------------------------------ people and homes

	static void BuildCrowd(CrowdController crowd, SceneController sc)
	{
		GameObject root = Obj("Crowd", null, Vector3.zero);
		GameObject guys = Obj("Guys", root.transform, Vector3.zero);
		Obj("Goals", root.transform, Vector3.zero);
		// Two people wait near each bus stop: at z 16 and 24 around the stop at 20, and at z 56
		// and 65 near the stop at 60, 4 to 5 east of it.
		Vector3[] at = { new Vector3(47, 0.3f, 16), new Vector3(48, 0.3f, 24), new Vector3(47, 0.3f, 56), new Vector3(48, 0.3f, 65) };
		for (int i = 0; i < at.Length; i++)
		{
			GameObject g = Obj("Guy" + (i + 1), guys.transform, at[i]);
			g.tag = "Guy";
			// Each person faces a different way: 180, 210, 240 and 270 degrees.
			g.transform.rotation = Quaternion.Euler(0, 180 + 30 * i, 0);
			g.AddComponent<GuyController>().id = i + 1;
			CapsuleCollider cc = g.AddComponent<CapsuleCollider>();
			// The root is 0.3 up and the capsule is centred 0.5 above it and 1.6 high, so it spans
			// world y 0..1.6 and stands on the ground.
			cc.radius = 0.3f; cc.height = 1.6f; cc.center = new Vector3(0, 0.5f, 0);
			GameObject neck = Obj("Neck0", g.transform, new Vector3(0, 1.1f, 0));
			Mesh("Head0", neck.transform, new Vector3(0, 0.2f, 0));
			foreach (string limb in new string[] { "Arm1", "Arm2", "Leg1", "Leg2" })
			{
				bool arm = limb.StartsWith("Arm");
				// Names ending in 1 go left (-0.25) and those ending in 2 go right. Arms hang from
				// 0.9 and legs from 0.4.
				GameObject l = Obj(limb, g.transform, new Vector3(limb.EndsWith("1") ? -0.25f : 0.25f, arm ? 0.9f : 0.4f, 0));
				// Substring(3) is the trailing digit, so the meshes are named Arm11, Arm22, Leg11
				// and Leg22, and each hangs 0.3 below its pivot.
				Mesh(limb + limb.Substring(3), l.transform, new Vector3(0, -0.3f, 0));
			}
		}
	}

	static void BuildHomes()
	{
		GameObject residents = Obj("Residents", null, Vector3.zero);
		string[,] names = { { "MickDriver", "Mick", "Driver" }, { "AnnaBaker", "Anna", "Baker" }, { "TomSmith", "Tom", "Smith" }, { "LisaGreen", "Lisa", "Green" } };
		List<PersonController> persons = new List<PersonController>();
		// GetLength(0) is the row count, 4. Each row holds the object name, the first name and the
		// second name.
		for (int i = 0; i < names.GetLength(0); i++)
		{
			PersonController pc = Obj(names[i, 0], residents.transform, Vector3.zero).AddComponent<PersonController>();
			pc.name1 = names[i, 1]; pc.name2 = names[i, 2];
			pc.aboutInfo = new AboutInfo { lines = new string[] { names[i, 1] + " lives in the village", "and likes to take the bus." } };
			// Face and head sprites are empty sprites named after the object name.
			pc.faceSprite = new Sprite { name = names[i, 0] + "Face" };
			pc.headSprite = new Sprite { name = names[i, 0] + "Head" };
			persons.Add(pc);
		}

		GameObject homes = Obj("Homes", null, Vector3.zero);
		Vector3[] at = { new Vector3(10, 0, 30), new Vector3(-12, 0, 50) };
		for (int i = 0; i < at.Length; i++)
		{
			GameObject h = Obj("Home" + (i + 1), homes.transform, at[i]);
			HomeController hc = h.AddComponent<HomeController>();
			hc.titleText = i == 0 ? "The Yellow Cottage" : "The Old Mill";
			hc.aboutInfo = new AboutInfo { lines = new string[] { "A small home by the road,", "built in 1921 and still cozy.", "Its garden is full of roses." } };
			// Both cost tables hold four comma-separated strings, passed as they stand. The
			// starting protection level is 1 and the maintenance is 50 percent.
			hc.protectCosts = new string[] { "0,0,1", "50,0,1", "120,0,1.2", "200,0,1.5" };
			hc.maintainCosts = new string[] { "0,25,1", "40,50,1", "90,75,1.2", "150,100,1.5" };
			hc.protectLevel = 1;
			hc.maintainPercent = 50;
			// The first home gets the first three persons and the second home the fourth, so each
			// person belongs to one home.
			hc.persons = i == 0 ? persons.GetRange(0, 3).ToArray() : persons.GetRange(3, 1).ToArray();
			hc.homeSprite = new Sprite { name = "Home" };
			// The title doubles as the ObjectInfo label, and the home's own controller is given as
			// its oc.
			hc.oi = Info(h, ObjectType.Home, hc.titleText, hc);
			Solid(h, "Building", new Vector3(0, 2, 0), new Vector3(6, 4, 6));
		}
	}

	// ------------------------------------------------------------------ GUI: dashboard

	static GameObject Icon(string name, string tag, Transform parent, Vector3 pos, Vector3 size)
	{
		// The icon's world position is set after parenting, so the G coordinates hold whatever the
		// parent's position.
		GameObject go = Obj(name, parent, Vector3.zero);
		go.transform.position = pos;
		// The "Sprite" child is the first sprite under the icon, which is what
		// GetComponentInChildren returns for the arrows and the object icon.
		Sprite("Sprite", go.transform, Vector3.zero);
		// Each icon's tag is the name the GUI matches taps against; here most tags equal the
		// object names.
		go.tag = tag;
		Box(go, Vector3.zero, size, false);
		return go;
	}

	static void BuildDashboard(GuiController gui, CarsController cars, Camera guiCam)
	{
		Transform dash = Obj("Dashboard", null, G(0, 0, 0)).transform;
		Transform left = Obj("Keys", dash, Vector3.zero).transform;
		string[] keys = { "A", "N", "L", "R", "C", "D", "E" };
		SpriteRenderer[] rings = new SpriteRenderer[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			// The seven keys run along the top at y 4.4, from x -8.2 for A to -8.2 + 1.1 x 6 =
			// -1.6 for E.
			GameObject ic = Icon("Icon" + keys[i], "Icon" + keys[i], left, G(-8.2f + 1.1f * i, 4.4f), new Vector3(1, 1, 0.02f));
			rings[i] = Sprite("Ring", ic.transform, Vector3.zero);
		}
		GuiSprites s = gui.sprites;
		// The rings are handed out in key order, A N L R C D E, to the matching fields.
		s.ringA = rings[0]; s.ringN = rings[1]; s.ringL = rings[2]; s.ringR = rings[3]; s.ringC = rings[4]; s.ringD = rings[5]; s.ringE = rings[6];
		Icon("IconX", "IconX", dash, G(8.2f, 4.4f), new Vector3(1, 1, 0.02f));
		// IconObject is larger than the other icons, with a 1.2 box instead of 1. It sits left of
		// IconX at the top right.
		GameObject obj = Icon("IconObject", "IconObject", dash, G(6.8f, 4.4f), new Vector3(1.2f, 1.2f, 0.02f));
		gui.iconObjectGo = obj;
		gui.iconObjectSym = obj.GetComponentInChildren<SpriteRenderer>();
		gui.iconCenter = Obj("IconCenter", dash, Vector3.zero);
		gui.iconCenter.transform.position = G(0, 0);
		// Seven empty sprites named Object plus the kind. Each if stands alone, so exactly the
		// matching field is set for each name.
		foreach (string n in new string[] { "None", "Home", "Tree", "Bstop", "Gstat", "School", "Car" })
		{
			Sprite sp = new Sprite { name = "Object" + n };
			if (n == "None") s.spriteNone = sp; if (n == "Home") s.spriteHome = sp; if (n == "Tree") s.spriteTree = sp;
			if (n == "Bstop") s.spriteBstop = sp; if (n == "Gstat") s.spriteGstat = sp; if (n == "School") s.spriteSchool = sp; if (n == "Car") s.spriteCar = sp;
		}
		// The object icon starts by showing the car sprite.
		gui.iconObjectSym.sprite = s.spriteCar;

		// On-screen arrows.
		Transform arrows = Obj("Arrows", dash, Vector3.zero).transform;
		// The four arrows form a cross centred at (3.5, -3.25): left and right are 1 away from the
		// centre, up and down 0.95 away.
		s.arrowUp = Icon("Up", "uparrow", arrows, G(3.5f, -2.3f), new Vector3(0.9f, 0.9f, 0.02f)).GetComponentInChildren<SpriteRenderer>();
		s.arrowDn = Icon("Down", "downarrow", arrows, G(3.5f, -4.2f), new Vector3(0.9f, 0.9f, 0.02f)).GetComponentInChildren<SpriteRenderer>();
		s.arrowLt = Icon("Left", "leftarrow", arrows, G(2.5f, -3.25f), new Vector3(0.9f, 0.9f, 0.02f)).GetComponentInChildren<SpriteRenderer>();
		s.arrowRt = Icon("Right", "rightarrow", arrows, G(4.5f, -3.25f), new Vector3(0.9f, 0.9f, 0.02f)).GetComponentInChildren<SpriteRenderer>();
		s.gift = Sprite("GiftSign", dash, Vector3.zero);

		// The steering wheel is centred where the pointer's joystick starts: screen (160, 180).
		Vector3 wheel = guiCam.ScreenToWorldPoint(new Vector3(160, 180, 1));
		Icon("SteeringWheel", "SteeringWheel", dash, wheel, new Vector3(4.6f, 4.6f, 0.02f));

		// Speedometer: a straight scale from 0 to 50, an arc from 50 to 70 and a straight one past 70.
		Transform spm = Obj("Speedometer", dash, Vector3.zero).transform;
		GameObject[] piv = new GameObject[6];
		// Six pivots for the needle's path: x 6 from y -4.5 up to -2, then x 7 from -2 up to -0.5.
		Vector3[] pp = { G(6f, -4.5f), G(6f, -4f), G(6f, -2f), G(7f, -2f), G(7f, -1f), G(7f, -0.5f) };
		for (int i = 0; i < 6; i++) { piv[i] = Obj("Pivot" + i, spm, Vector3.zero); piv[i].transform.position = pp[i]; }
		gui.speedometer.pivots = piv;
		gui.speedometer.pivot = Obj("Pivot", spm, Vector3.zero);
		gui.speedometer.needleAc = Sprite("NeedleAc", spm, Vector3.zero).gameObject;
		gui.speedometer.needleAim = Sprite("NeedleAim", spm, Vector3.zero).gameObject;
		// Scale1's 2.5-high box at y -3.25 spans -4.5..-2, covering the first three pivots on the
		// straight scale.
		Icon("Scale1", "ScalePiv1", spm, G(6f, -3.25f), new Vector3(0.8f, 2.5f, 0.02f));
		Icon("Scale2", "ScalePiv2", spm, G(6.4f, -1.6f), new Vector3(0.8f, 0.8f, 0.02f));
		Icon("Scale3", "ScalePiv3", spm, G(7.6f, -0.6f), new Vector3(0.6f, 1.2f, 0.02f));

		Transform tacho = Obj("Tachometer", dash, Vector3.zero).transform;
		// The tachometer sits at the bottom centre and the fuel gauge 2.5 to its left, both at y
		// -4.
		tacho.position = G(0, -4f);
		gui.tachometer.needle = Sprite("Needle", tacho, Vector3.zero).gameObject;

		Transform fuel = Obj("Fuelometer", dash, Vector3.zero).transform;
		fuel.position = G(-2.5f, -4f);
		SpriteRenderer needle = Sprite("Needle", fuel, Vector3.zero);
		gui.fuelometer.needle = needle.gameObject;
		gui.fuelometer.needleRender = needle;
		// The pump sprite sits 0.8 left of the fuel needle.
		gui.fuelometer.pumpRender = Sprite("Pump", fuel, new Vector3(-0.8f, 0, 0));
		gui.fuelometer.pumpGob = gui.fuelometer.pumpRender.gameObject;
		gui.fuelometer.blendRender = Sprite("Blend", fuel, Vector3.zero);

		// The GUI adapts only these two groups: the key row and the speedometer.
		gui.adaptItems = new GameObject[] { left.gameObject, spm.gameObject };

		// The pointer that the steering wheel shows over the joystick and the car.
		Transform pointer = Obj("Pointer", dash, Vector3.zero).transform;
		// Each pointer item is three sprites, g0 to g2, one set for the joystick and one for the
		// car.
		cars.pointer.joy = new AutoPointerItem { g0 = Sprite("Joy0", pointer, Vector3.zero).gameObject, g1 = Sprite("Joy1", pointer, Vector3.zero).gameObject, g2 = Sprite("Joy2", pointer, Vector3.zero).gameObject };
		cars.pointer.car = new AutoPointerItem { g0 = Sprite("Car0", pointer, Vector3.zero).gameObject, g1 = Sprite("Car1", pointer, Vector3.zero).gameObject, g2 = Sprite("Car2", pointer, Vector3.zero).gameObject };

		cars.frame.fpsValue = Text("FPS", dash, Vector3.zero, "", 0.3f);
		// The FPS line sits under IconX, at (8.2, 3.4).
		cars.frame.fpsValue.transform.position = G(8.2f, 3.4f);
		GameObject messager = Obj("Messager", dash, Vector3.zero);
		messager.transform.position = G(0, 3f);
		Text("Text", messager.transform, Vector3.zero, "", 0.4f);
	}

	// ------------------------------------------------------------------ GUI: trees, panels, chat

	/// <summary>A tree node: icon, ring and fill sprites, and text lines with two shadows each.</summary>
	static GameObject Node(string name, Transform parent, Vector3 pos, string tag, ButtonType type, int id, params string[] lines)
	{
		// The node's world position is set after parenting, so tree nodes land on the given GUI
		// points.
		GameObject n = Obj(name, parent, Vector3.zero);
		n.transform.position = pos;
		Sprite("Icon", n.transform, Vector3.zero);
		Sprite("Ring", n.transform, Vector3.zero);
		Sprite("Fill", n.transform, Vector3.zero);
		Transform text = Obj("Text", n.transform, Vector3.zero).transform;
		// Lines step 0.4 down from the node. Each has two shadows, sh1 and sh2, both at the same
		// offset behind it.
		for (int i = 0; i < lines.Length; i++) Text("Line" + (i + 1), text, new Vector3(0, -0.4f * i, 0), lines[i], 0.25f, "sh1", "sh2");
		// With no tag, as for a tree's centre, the node gets neither a collider nor a ButtonInfo
		// and cannot be tapped.
		if (tag != null)
		{
			// The flat 1.2 box is added first, so Button adds no default box of its own.
			Box(n, Vector3.zero, new Vector3(1.2f, 1.2f, 0.02f), false);
			Button(n, tag, type, id);
		}
		return n;
	}

	static void Tree(Transform game, string name, string tag, string[] center, object[][] nodes)
	{
		Transform root = Obj(name, game, Vector3.zero).transform;
		root.position = G(0, 0);
		Node("Center", root, G(0, 0), null, ButtonType.TreeScene, 0, center);
		Transform ns = Obj("Nodes", root, Vector3.zero).transform, ls = Obj("Lines", root, Vector3.zero).transform;
		for (int i = 0; i < nodes.Length; i++)
		{
			// Nodes go clockwise from straight up, 2.6 out. With five nodes, node 0 is at (0, 2.6)
			// and node 1 at 18 degrees, about (2.47, 0.80).
			float a = (90f - 360f / nodes.Length * i) * Mathf.Deg2Rad;
			// The object entries are unboxed by position as type, id and label, so each must be
			// built by N with exactly those types. A node's second line is empty.
			Node("Node" + i, ns, G(Mathf.Cos(a) * 2.6f, Mathf.Sin(a) * 2.6f), tag, (ButtonType)nodes[i][0], (int)nodes[i][1], (string)nodes[i][2], "");
			// One line sprite per node, left at the tree's origin.
			Sprite("Line" + i, ls, Vector3.zero);
		}
	}

	/// <summary>
	/// Boxes a node's button type, id and label in the order that Tree unboxes them.
	/// </summary>
	static object[] N(ButtonType t, int id, string label) { return new object[] { t, id, label }; }

	static void BuildTrees(Transform game)
	{
		// Each tree's nodes share one tag: TreeHomeButton, TreeResidsButton, TreePersonButton or
		// TreeCarButton. The ButtonType and id tell the nodes apart.
		Tree(game, "TreeHome", "TreeHomeButton", new string[] { "Home", "" }, new object[][] {
			N(ButtonType.TreeScene, 0, "Scene"), N(ButtonType.TreeAbout, 0, "About"), N(ButtonType.TreeProtect, 0, "Protection"),
			N(ButtonType.TreeMaintain, 0, "Maintenance"), N(ButtonType.TreeResidents, 0, "Residents") });
		// Five person nodes with ids 1 to 5 and empty labels, after a Home node.
		Tree(game, "TreeResids", "TreeResidsButton", new string[] { "Residents", "" }, new object[][] {
			N(ButtonType.TreeHome, 0, "Home"), N(ButtonType.TreePerson, 1, ""), N(ButtonType.TreePerson, 2, ""), N(ButtonType.TreePerson, 3, ""),
			N(ButtonType.TreePerson, 4, ""), N(ButtonType.TreePerson, 5, "") });
		// GuiTree.customize fans the residents out from straight up, so Home lies below, clear of them.
		game.Find("TreeResids/Nodes/Node0").position = G(0, -2.6f);
		Tree(game, "TreePerson", "TreePersonButton", new string[] { "", "" }, new object[][] {
			N(ButtonType.TreeResidents, 0, "Residents"), N(ButtonType.TreeAbout, 0, "About"), N(ButtonType.TreeTalk, 0, "Talk") });
		// With four nodes, the angles 90, 0, -90 and -180 put Scene up, Stats right, Inventory
		// down and Missions left.
		Tree(game, "TreeCar", "TreeCarButton", new string[] { "Car", "" }, new object[][] {
			N(ButtonType.TreeScene, 0, "Scene"), N(ButtonType.TreeStats, 0, "Stats"), N(ButtonType.TreeInventory, 0, "Inventory"),
			N(ButtonType.TreeMissions, 0, "Missions") });
	}

	static void Liners(Transform parent, string name, int count)
	{
		Transform t = Obj(name, parent, Vector3.zero).transform;
		// Lines L1 to Lcount, all at the group's origin, each with one "shadow" child.
		for (int i = 0; i < count; i++) Text("L" + (i + 1), t, Vector3.zero, "", 0.3f, "shadow");
	}

	static GameObject PanelButton(Transform parent, string name, string tag, ButtonType type, bool text)
	{
		GameObject b = Obj(name, parent, Vector3.zero);
		CapsuleCollider cc = b.AddComponent<CapsuleCollider>();
		// Direction 0 lays the capsule along x, giving a rounded bar 0.35 in radius. Being present
		// already, it stops Button from adding a box.
		cc.direction = 0; cc.radius = 0.35f;
		Button(b, tag, type, 0);
		// Text buttons get the six edge patches 1, 2, 3, 7, 8 and 9, with none of the middle row 4
		// to 6. The cross button gets a single sprite.
		if (text) { Text("Text", b.transform, Vector3.zero, "", 0.3f); PatchGroups(b.transform, "P", 1, 2, 3, 7, 8, 9); }
		else Sprite("Sprite", b.transform, Vector3.zero);
		return b;
	}

	static void Panel(Transform game, string name, PanelType type, string tag)
	{
		Transform root = Obj(name, game, Vector3.zero).transform;
		// Every panel is centred on the GUI at (0, 0).
		root.position = G(0, 0);
		Transform head = Obj("Head", root, Vector3.zero).transform;
		Sprite("shadow", Sprite("Symbol", head, Vector3.zero).transform, Vector3.zero);
		Text("Title", head, Vector3.zero, "", 0.35f, "shadow");
		Sprite("UnderLine", head, Vector3.zero);
		// The panel's backing area uses all nine patch groups.
		PatchGroups(Obj("Area", root, Vector3.zero).transform, "P", 1, 2, 3, 4, 5, 6, 7, 8, 9);
		Transform buttons = Obj("Buttons", root, Vector3.zero).transform;
		Obj("Symbol", buttons, Vector3.zero);
		Obj("Liner", buttons, Vector3.zero);
		GameObject body = Obj("Body", buttons, Vector3.zero);
		// About is the only type whose Buttons/Body is itself a button, PaneBack, with the default
		// flat box.
		if (type == PanelType.About)
		{
			Liners(root, "BodyLines", 8);
			Button(body, tag, ButtonType.PaneBack, 0);
		}
		if (type == PanelType.Protect || type == PanelType.Maintain)
		{
			Liners(root, "BodyLines", 6);
			Liners(root, "BodyCaps", 3);
			Transform icons = Obj("Icons", root, Vector3.zero).transform;
			for (int i = 0; i < 4; i++) Sprite("shadow", Sprite("Star" + i, icons, Vector3.zero).transform, Vector3.zero);
		}
		if (type == PanelType.Item)
		{
			Liners(root, "ItemLines", 4);
			Liners(root, "ItemCap", 1);
			Transform items = Obj("Items", root, Vector3.zero).transform;
			for (int i = 0; i < 4; i++) Sprite("Item" + i, items, Vector3.zero);
		}
		// Protect, Maintain and Item share the same four buttons. All of them carry the panel's
		// tag and differ by ButtonType.
		if (type == PanelType.Protect || type == PanelType.Maintain || type == PanelType.Item)
		{
			PanelButton(buttons, "Get", tag, ButtonType.PaneGet, true);
			PanelButton(buttons, "Left", tag, ButtonType.PanePrev, true);
			PanelButton(buttons, "Right", tag, ButtonType.PaneNext, true);
			PanelButton(buttons, "Cross", tag, ButtonType.PaneClose, false);
		}
		// Stats adds a second "Body", directly under the panel root and apart from Buttons/Body.
		// It holds a one-line name and two lines each for Range, Load, Condition and Description.
		if (type == PanelType.Stats)
		{
			Transform b = Obj("Body", root, Vector3.zero).transform;
			Liners(b, "Name", 1);
			foreach (string n in new string[] { "Range", "Load", "Condition", "Description" }) Liners(b, n, 2);
			PanelButton(buttons, "Cross", tag, ButtonType.PaneClose, false);
		}
	}

	static void BuildPanels(Transform game)
	{
		Panel(game, "PanelAbout", PanelType.About, "PanelAboutButton");
		Panel(game, "PanelProtect", PanelType.Protect, "PanelProtectButton");
		Panel(game, "PanelMaintain", PanelType.Maintain, "PanelMaintainButton");
		// No dialog handler reads the items panel's buttons.
		Panel(game, "PanelItems", PanelType.Item, "Untagged");
		Panel(game, "PanelStats", PanelType.Stats, "PanelStatsButton");
	}

	static void BubbleLines(Transform parent, string name, int count)
	{
		Transform t = Obj(name, parent, Vector3.zero).transform;
		// Bubble lines are named in lower case, l1 to lcount, each with a "shadow" child.
		for (int i = 0; i < count; i++) Text("l" + (i + 1), t, Vector3.zero, "", 0.3f, "shadow");
	}

	static void Area(Transform parent, string name, params int[] ns)
	{
		Transform a = Obj(name, parent, Vector3.zero).transform;
		// The bubble's backing area lies behind its buttons.
		Box(Obj("PushOn", a, new Vector3(0, 0, 0.1f)), Vector3.zero, new Vector3(1, 1, 0.02f), false);
		// Area patches are plain sprites p1..pn, not groups.
		Patches(a, "p", ns);
	}

	static void BubbleButton(Transform parent, string name, ButtonType type, int id)
	{
		GameObject b = Obj(name, parent, Vector3.zero);
		CapsuleCollider cc = b.AddComponent<CapsuleCollider>();
		// Like the panel buttons but thinner, radius 0.3 along x. The button's label is its own
		// object name.
		cc.direction = 0; cc.radius = 0.3f;
		Button(b, "BubblesButton", type, id);
		Text("Text", b.transform, Vector3.zero, name, 0.3f);
		// Like PanelButton, the edge patches 1, 2, 3, 7, 8 and 9 skip the middle row.
		Patches(b.transform, "p", 1, 2, 3, 7, 8, 9);
	}

	static void BuildChat(GuiChatroom chat, Transform game)
	{
		Transform room = Obj("Chat", game, Vector3.zero).transform;
		chat.bubbleSpeaker = Obj("Speaker", room, Vector3.zero);
		// The speaker bubble sits near the top at (0, 2), with five text lines and its head 5 to
		// the right.
		chat.bubbleSpeaker.transform.position = G(0, 2f);
		BubbleLines(chat.bubbleSpeaker.transform, "Lines", 5);
		Transform head = Obj("Head", chat.bubbleSpeaker.transform, new Vector3(5f, 0, 0)).transform;
		Sprite("shadow", Sprite("Symbol", head, Vector3.zero).transform, Vector3.zero);
		Area(chat.bubbleSpeaker.transform, "Area9", 1, 2, 3, 4, 5, 6, 7, 8, 9);
		// Only the speaker's backing area becomes a button; the options and answer areas stay
		// plain colliders.
		Button(chat.bubbleSpeaker.transform.Find("Area9/PushOn").gameObject, "BubblesButton", ButtonType.BubbleSpeakerArea, 0);

		chat.bubbleBrowser = Obj("Browser", room, Vector3.zero);
		// The browser row is low on the screen at y -4, with Left and Right 6 to either side of
		// the centre.
		chat.bubbleBrowser.transform.position = G(0, -4f);
		BubbleButton(chat.bubbleBrowser.transform, "Left", ButtonType.BubbleBrowserPrev, 0);
		BubbleButton(chat.bubbleBrowser.transform, "Right", ButtonType.BubbleBrowserNext, 0);
		chat.bubbleBrowser.transform.Find("Left").localPosition = new Vector3(-6f, 0, 0);
		chat.bubbleBrowser.transform.Find("Right").localPosition = new Vector3(6f, 0, 0);

		chat.bubbleOptions = Obj("Options", room, Vector3.zero);
		chat.bubbleOptions.transform.position = G(0, -1f);
		Transform bs = Obj("Buttons", chat.bubbleOptions.transform, Vector3.zero).transform;
		// The four answer buttons share one type and differ by id, 0 to 3.
		for (int i = 0; i < 4; i++) BubbleButton(bs, "Option" + (i + 1), ButtonType.BubbleOptionsAnswer, i);
		Area(chat.bubbleOptions.transform, "Area9", 1, 2, 3, 4, 5, 6, 7, 8, 9);

		chat.bubbleAnswer = Obj("Answer", room, Vector3.zero);
		// The answer bubble, at (-3, -2.5), has a single line and the six-patch Area6.
		chat.bubbleAnswer.transform.position = G(-3f, -2.5f);
		BubbleLines(chat.bubbleAnswer.transform, "Line", 1);
		Area(chat.bubbleAnswer.transform, "Area6", 1, 2, 3, 7, 8, 9);
	}

	// ------------------------------------------------------------------ score, smoke, items, menu

	static void BuildScoring(ScoringController scoring)
	{
		// The score shows "0" near the top at (0, 4.3). Prizes are a separate root at the GUI's
		// centre.
		scoring.scoreGob = Obj("Score", null, G(0, 4.3f));
		Text("Text", scoring.scoreGob.transform, Vector3.zero, "0", 0.5f);
		scoring.scoringGob = Obj("Prizes", null, G(0, 0));
		GameObject prize = new GameObject("Prize");
		Text("Text", prize.transform, Vector3.zero, "", 0.4f);
		// The prize is a prefab with one empty text child.
		scoring.prizePfab = Prefab(prize);
	}

	static void BuildSmoke(SmokingController smoking)
	{
		smoking.smokingBalls = Obj("SmokingBalls", null, Vector3.zero);
		smoking.smokingClouds = Obj("SmokingClouds", null, Vector3.zero);
		smoking.transformer = Obj("SmokeTransformer", null, Vector3.zero);
		GameObject[] balls = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			balls[i] = new GameObject("SmokeBall" + (i + 1));
			Sprite("Item", balls[i].transform, Vector3.zero);
			// Both smoke balls are prefabs, each with a sprite child named "Item".
			Prefab(balls[i]);
		}
		smoking.prefabBall1 = balls[0];
		smoking.prefabBall2 = balls[1];
		GameObject cloud = new GameObject("SmokeCloud");
		Mesh("Item", cloud.transform, Vector3.zero);
		// The cloud prefab has a mesh renderer child named "Item" instead of a sprite.
		smoking.prefabCloud = Prefab(cloud);
	}

	static ParticleSystem Effect(string name)
	{
		// Each effect is a prefab of its own with a particle system and a PSDestroy. The caller
		// gets its ParticleSystem.
		GameObject e = new GameObject(name);
		ParticleSystem ps = e.AddComponent<ParticleSystem>();
		e.AddComponent<PSDestroy>();
		Prefab(e);
		return ps;
	}

	static Item ItemPrefab(string name)
	{
		GameObject i = new GameObject(name);
		Item item = i.AddComponent<Item>();
		// The sphere is a trigger and the body has no gravity, so the item neither falls nor
		// blocks cars.
		i.AddComponent<SphereCollider>().isTrigger = true;
		i.AddComponent<Rigidbody>().useGravity = false;
		i.AddComponent<MeshRenderer>();
		i.AddComponent<SpinIt>();
		Prefab(i);
		return item;
	}

	static void BuildItems(CarsController cars, Camera guiCam, Camera touchCam)
	{
		GameObject dist = Obj("DistanceToItem", null, Vector3.zero);
		DistanceToItem needle = dist.AddComponent<DistanceToItem>();
		needle.carsController = cars;
		needle.distText = Text("DistText", dist.transform, Vector3.zero, "", 0.3f);
		// The distance text sits at (6.8, 3.3), just under IconObject.
		needle.distText.transform.position = G(6.8f, 3.3f);

		GameObject items = Obj("Items", null, Vector3.zero);
		CreateItems ci = items.AddComponent<CreateItems>();
		// Two item kinds, Teddy and Ball, and a separate coin, each a spinning trigger prefab.
		ci.itemPrefabs = new Item[] { ItemPrefab("Teddy"), ItemPrefab("Ball") };
		ci.coinPrefab = ItemPrefab("Coin");
		ci.itemEffect = Effect("ItemEffect");
		ci.coinEffect = Effect("CoinEffect");
		ci.coinSound = Obj("CoinSound", items.transform, Vector3.zero).AddComponent<AudioSource>();
		ci.itemText = Text("ItemsLeft", items.transform, Vector3.zero, "", 0.3f);
		ci.itemText.transform.position = G(-5.5f, 3.2f);
		// The item icon keeps to a place of its own: its trigger would touch the GUI's buttons.
		ci.SearchItemGUI = Obj("SearchItemGUI", null, new Vector3(0, GuiY + 1000, 0));
		ci.GUICamera = guiCam;
		ci.itemNeedle = needle;
		// One reward screen prefab is shared: CarGift below gets the same object.
		ci.rewardScreenPrefab = RewardScreenPrefab();

		// The gift icon has no parent and sits at (-8.2, 3.2), under IconA.
		GameObject gift = Icon("CarGift", "CarGift", null, G(-8.2f, 3.2f), new Vector3(1, 1, 0.02f));
		CarGift cg = gift.AddComponent<CarGift>();
		cg.giftText = Text("Text", gift.transform, new Vector3(0, -0.8f, 0), "", 0.3f);
		// The gift's text hangs 0.8 below the icon and starts hidden.
		cg.giftText.gameObject.SetActive(false);
		cg.rewardScreenPrefab = ci.rewardScreenPrefab;
		cg.GUICamera = guiCam;

		GameObject touch = Obj("TouchManager", null, Vector3.zero);
		touch.AddComponent<TouchManager>().guiCamera = touchCam;
		// Seen by the touch camera where the GUI has no buttons (top, right of the score).
		GameObject ad = Obj("AdCoin", null, touchCam.transform.position + new Vector3(2f, 2.55f, 5));
		Sprite("Coin", ad.transform, Vector3.zero);
		// The ad coin's unit box is what a tap through the touch camera can hit.
		Box(ad, Vector3.zero, Vector3.one, false);
		UnityAdsRewardedButton adb = ad.AddComponent<UnityAdsRewardedButton>();
		adb.zoneId = "rewardedVideo";
		adb.showSound = ad.AddComponent<AudioSource>();
	}

	static RewardScreen RewardScreenPrefab()
	{
		GameObject r = new GameObject("RewardScreen");
		// The reward screen's root has an AudioSource of its own, while showSound is set to the
		// ShowSound child's source.
		r.AddComponent<AudioSource>();
		RewardScreen rs = r.AddComponent<RewardScreen>();
		rs.showSound = Obj("ShowSound", r.transform, Vector3.zero).AddComponent<AudioSource>();
		GameObject coins = Obj("Coins", r.transform, new Vector3(0, -1, 0));
		rs.coinsText = Text("Text", coins.transform, Vector3.zero, "", 0.4f);
		// The coin count starts hidden, 1 below the screen's centre.
		coins.SetActive(false);
		GameObject present = Obj("Present", r.transform, new Vector3(0, -3, 0));
		present.tag = "Present";
		// The present, 3 below the centre, is tagged Present and has a solid 1.5 cube box.
		Box(present, Vector3.zero, new Vector3(1.5f, 1.5f, 1.5f), false);
		present.AddComponent<MeshRenderer>();
		Present p = present.AddComponent<Present>();
		p.PresentSound = present.AddComponent<AudioSource>();
		// The opening effect is its own particle prefab, made through Effect.
		p.openParticle = Effect("OpenEffect");
		p.rewardScreen = rs;
		// The reward screen is made a prefab only after all its children are added, so they are
		// all part of the asset.
		Prefab(r);
		return rs;
	}

	static void BuildMenu(GuiController gui, CarsController cars, GameObject[] vehicles)
	{
		GameObject canvas = new GameObject("CarMenuCanvas", typeof(RectTransform));
		// The menu canvas is 3000 above the GUI, away from the world and the GUI camera's view.
		canvas.transform.position = new Vector3(0, GuiY + 3000, 0);
		Canvas cv = canvas.AddComponent<Canvas>();
		gui.CarMenuCanvas = canvas;
		GameObject panel = new GameObject("Panel", typeof(RectTransform));
		panel.transform.SetParent(canvas.transform, false);
		// Panel and Center are created with RectTransforms so that the casts to RectTransform for
		// the snap succeed.
		GameObject center = new GameObject("Center", typeof(RectTransform));
		center.transform.SetParent(canvas.transform, false);
		GameObject controls = Obj("Controls", canvas.transform, Vector3.zero);
		Button play = Obj("Play", controls.transform, Vector3.zero).AddComponent<Button>();
		Button buy = Obj("Buy", controls.transform, Vector3.zero).AddComponent<Button>();
		// Only the Buy button gets a Text child.
		Obj("Text", buy.transform, Vector3.zero).AddComponent<Text>();

		ScrollRectSnap snap = canvas.AddComponent<ScrollRectSnap>();
		snap.panel = (RectTransform)panel.transform;
		snap.center = (RectTransform)center.transform;
		snap.controlPanel = controls;

		CharacterMenu menu = panel.AddComponent<CharacterMenu>();
		menu.rectSnap = snap;
		menu.parentCanvas = cv;
		menu.carsController = cars;
		menu.characterChangeSound = canvas.AddComponent<AudioSource>();
		menu.playButton = play;
		menu.purchaseButton = buy;
		// The menu spaces its entries 50 apart.
		menu.SpaceBetween = 50;
		// Each menu entry is a fresh vehicle built from the same spec with the same id 1 to 4,
		// made a prefab. sc is null, so the scene bus stays theBus.
		for (int i = 0; i < Specs.Length; i++)
			menu.charactersPrefabs.Add(Prefab(Vehicle(Specs[i], i + 1, null)).GetComponent<AutoController>());
	}

	static void BuildSmallBehaviours(Camera main)
	{
		// The billboard's render camera sits 6 south of it, 2 up, with a narrower 40-degree field.
		GameObject board = Obj("Billboard", null, new Vector3(-20, 0, 20));
		RenderScript rs = board.AddComponent<RenderScript>();
		rs.renderObject = Obj("Statue", board.transform, Vector3.zero);
		rs.renderQuad = Obj("Quad", board.transform, new Vector3(0, 3, 0));
		rs.renderQuad.AddComponent<MeshRenderer>();
		rs.renderCam = Cam("RenderCamera", new Vector3(-20, 2, 14), 40f);
		// The script is also handed the main camera.
		rs.mainCam = main;

		GameObject sticks = new GameObject("JoystickCanvas", typeof(RectTransform));
		// The joystick canvas is 4000 above the GUI, again outside every other camera's GUI area.
		sticks.transform.position = new Vector3(0, GuiY + 4000, 0);
		sticks.AddComponent<UltimateJoystickUpdater>();
		new GameObject("Joystick", typeof(RectTransform)).transform.SetParent(sticks.transform, false);
		// The canvas's only child is the Joystick object made just above, so GetChild(0) finds it.
		sticks.transform.GetChild(0).gameObject.AddComponent<UltimateJoystick>();
	}
}
