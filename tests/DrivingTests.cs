/*
 * Drives the cars through keys, touches and on-screen buttons and checks speed, heading, dashboard
 * gauges, the camera, auto cruise, lights and the rescue key. DrivingTests plays all of this in a
 * fresh scene. DrivingRuleTests calls AutoController.executeActions on a bare car to fix the
 * throttle, damping, clamp and bumper arithmetic one frame at a time, and also covers the car
 * selector's wrap and the road map's quads.
 */
using UnityEngine;
using Xunit;

public class DrivingTests
{
	/// <summary>
	/// Gives the screen point of a scene object, so a touch can be aimed at it.
	/// </summary>
	static Vector2 Screen(string path) { return Host.ScreenPoint(path); }

	[Fact]
	public void KeysSpeedUpBrakeReverseAndTurnWithTheGauges()
	{
		Play p = new Play();
		AutoController car = p.Car("MiniYellow");
		Quaternion roll = car.wheels.roll[2].transform.localRotation;
		// Keypad8 drives like the up arrow: the car moves forward, the wheels roll and the up
		// arrow lights up fully.
		p.Do("hold Keypad8", "frames 300");
		Assert.InRange(car.fore.speed, 1f, 6f);
		Assert.True(car.transform.position.z > 1f);
		Assert.NotEqual(roll, car.wheels.roll[2].transform.localRotation);
		Assert.Equal(1f, p.Get<SpriteRenderer>("Dashboard/Arrows/Up/Sprite").color.a);
		// The tachometer needle is at 210 − speed/6 × 240 degrees; a speed of 3, for example, puts
		// it at 90.
		Assert.Equal(210f - car.fore.speed / 6f * 240f, p.Find("Dashboard/Tachometer/Needle").transform.localEulerAngles.z, 1);
		Assert.Equal(car.fore.speed * 10f, p.Cars.guiCon.speedometer.speedAc, 1);
		// After 240 frames without throttle the car has coasted to a full stop and the arrow has
		// dimmed back to 0.4.
		p.Do("release Keypad8", "frames 240");
		Assert.Equal(0f, car.fore.speed);
		Assert.Equal(0.4f, p.Get<SpriteRenderer>("Dashboard/Arrows/Up/Sprite").color.a);

		p.Do("hold DownArrow", "frames 400");
		Assert.True(car.fore.speed < 0f);
		p.Do("release DownArrow", "hold LeftArrow", "frames 60");
		Assert.True(car.turn.speed < 0f);
		// A left turn shows a yaw between 180 and 359, because local euler angles wrap below 0.
		Assert.InRange(car.transform.eulerAngles.y, 180f, 359f);
		// The front wheels turn by turn.speed/limit × 30 degrees; a left turn at half the limit
		// reads 360 − 15 = 345.
		Assert.Equal(360f + car.turn.speed / car.turn.limit.y * 30f, car.wheels.turn[0].transform.localEulerAngles.y, 1);
		p.Clean();
	}

	[Fact]
	public void BumperContactKeepsTheCarAtAWall()
	{
		Play p = new Play();
		AutoController car = p.Car("MiniYellow");
		// Placed at z −42.6 and facing 180, the car pushes its front bumper against the wall and
		// is held almost still.
		car.transform.position = new Vector3(0, 0, -42.6f);
		car.transform.rotation = Quaternion.Euler(0, 180, 0);
		p.Do("hold UpArrow", "frames 120");
		Assert.Equal(1f, car.contacts.bumper.x);
		Assert.True(car.fore.speed < 0.02f);
		car.transform.position = new Vector3(0, 0, -42.6f);
		car.transform.rotation = Quaternion.identity;
		// Facing forward and reversing for 600 frames, the rear bumper touches the wall and the
		// car stays above z −44.
		p.Do("release UpArrow", "hold DownArrow", "frames 600");
		Assert.Equal(1f, car.contacts.bumper.y);
		Assert.True(car.transform.position.z > -44f);
		p.Clean();
	}

	[Fact]
	public void TouchOnTheWheelShowsThePointerSteersAndAims()
	{
		Play p = new Play();
		AutoController car = p.Car("MiniYellow");
		// Holding a touch on the wheel area shows the pointer and aims for the full forward speed.
		p.Do("touch 160 240", "frames 60");
		Assert.Equal(AutoPointerState.Stay, p.Cars.pointer.state);
		Assert.Equal(car.fore.limit.y, car.fore.speedAim);
		Assert.True(car.fore.speed > 1f);
		Assert.Equal(GameScene.G(-6.667f, -1.667f).y, p.Find("Dashboard/Pointer/Joy1").transform.position.y, 2);
		// Moving the touch to 100,180 turns the heading between 5 and 180 degrees.
		p.Do("touch 100 180", "frames 30");
		Assert.True(car.transform.eulerAngles.y > 5f && car.transform.eulerAngles.y < 180f);
		p.Do("lift", "frames 2");
		Assert.Equal(AutoPointerState.Off, p.Cars.pointer.state);
		p.Clean();
	}

	[Fact]
	public void SpeedometerDragAimsInTwoFingerMode()
	{
		Play p = new Play();
		p.Do("press C");
		Assert.Equal(2, Game.Controls.fingersUsed);
		// The straight scale runs up from its first pivot, 10 speed units (1 in the car) a pivot gap.
		Vector2 s = Screen("Dashboard/Speedometer/Scale1");
		p.Do("touch " + s.x + " " + s.y, "frames 30");
		Assert.Equal(1.25f / 0.5f, p.Car("MiniYellow").fore.speedAim, 2);
		Assert.True(p.Car("MiniYellow").fore.speed > 0.5f);
		p.Clean();
	}

	[Fact]
	public void OnScreenArrowActsLikeItsKey()
	{
		Play p = new Play();
		Vector2 s = Screen("Dashboard/Arrows/Right");
		// Touching the on-screen right arrow turns the car as the right arrow key does.
		p.Do("touch " + s.x + " " + s.y, "frames 30");
		Assert.True(p.Car("MiniYellow").turn.speed > 0f);
		p.Clean();
	}

	[Fact]
	public void ControlModeTogglesWithAMessageForTwoSeconds()
	{
		Play p = new Play();
		p.Do("press C", "frames 1");
		Assert.Equal("TWO-Finger control mode selected", p.Text("Messager/Text"));
		p.Do("tap Dashboard/Keys/IconC");
		Assert.Equal(1, Game.Controls.fingersUsed);
		Assert.Equal("ONE-Finger control mode selected", p.Text("Messager/Text"));
		// After 125 frames the message has cleared.
		p.Frames(125);
		Assert.Equal("", p.Text("Messager/Text"));
		// A new message in the frame after the last one's time is up still shows.
		p.Do("press C", "frames 120", "press C");
		Assert.Equal("ONE-Finger control mode selected", p.Text("Messager/Text"));
		p.Clean();
	}

	[Fact]
	public void NextVehicleWrapsAndTheCameraFollowsBehindIt()
	{
		Play p = new Play();
		// One switch from car 1 selects car 2, VanGreen; after 600 frames the camera sits behind
		// it, 1.5 to 5 units away, looking toward it and at least 1 unit up.
		p.Do("press N", "frames 600");
		Assert.Equal(2, p.Cars.selected.id);
		Transform van = p.Car("VanGreen").transform, cam = Camera.main.transform;
		Assert.Equal(van, p.Get<CameraController>("Game").trackObject);
		Assert.InRange(Vector3.Distance(cam.position, van.position), 1.5f, 5f);
		Assert.True(Vector3.Dot(cam.forward, van.position - cam.position) > 0f);
		Assert.True(cam.position.y >= 1f);
		// Three more switches from car 2 land on car 1, so the order wraps after the fourth car.
		p.Do("tap Dashboard/Keys/IconN", "press N", "press N");
		Assert.Equal(1, p.Cars.selected.id);
		p.Clean();
	}

	[Fact]
	public void AutoCruiseFollowsTheRoadAhead()
	{
		Play p = new Play();
		AutoController car = p.Car("MiniYellow");
		// Tapping the A key turns on auto cruise, which picks a road ahead and keeps the car near
		// x 0.
		p.Do("tap Dashboard/Keys/IconA", "frames 600");
		Assert.True(car.devs.autoCruise);
		Assert.NotNull(car.goal.road);
		Assert.StartsWith("RoadK", car.goal.road.name);
		// The goal arrow sits 0.45 to the right of the road's centre line.
		Assert.Equal(car.goal.road.transform.position.x + 0.45f, car.goal.arrow.transform.position.x, 2);
		Assert.True(car.transform.position.z > 5f);
		Assert.InRange(car.transform.position.x, -1f, 1f);
		p.Clean();
	}

	[Fact]
	public void AutoCruiseTakesTheCrossStreetOnTheFavouredSide()
	{
		Play p = new Play();
		AutoController car = p.Car("MiniYellow");
		// canChange is turned off so the favoured side set below is not changed by the car itself.
		car.direction.canChange = false;
		car.transform.position = new Vector3(0.45f, 0, 28);
		p.Do("tap Dashboard/Keys/IconA");
		car.direction.favored = AutoDirections.Left;
		// With Left favoured, the car from the right lane turns left at the cross street near z 40
		// and goes past x −20.
		p.Until(() => car.transform.position.x < -20f, 1500);
		Assert.InRange(car.transform.position.z, 39f, 41f);
		// With Right favoured, it turns at the next crossing near x −40 and heads past z 50.
		car.direction.favored = AutoDirections.Right;
		p.Until(() => car.transform.position.z > 50f, 1500);
		Assert.InRange(car.transform.position.x, -41.5f, -38.5f);
		p.Clean();
	}

	[Fact]
	public void LightKeyAndRescueKey()
	{
		Play p = new Play();
		AutoController car = p.Car("MiniYellow");
		// L turns on the headlight, its lamp material and the key's ring.
		p.Do("press L", "frames 1");
		Assert.True(p.Get<Light>("Autos/MiniYellow/Complex/LightsFront/Light").enabled);
		Assert.Equal("LampOn", car.devs.lights.headLights[0].renderLeft.material.name);
		Assert.True(p.Get<SpriteRenderer>("Dashboard/Keys/IconL/Ring").enabled);
		car.transform.position = new Vector3(0, 3, 0);
		car.transform.rotation = Quaternion.Euler(20, 30, 10);
		// R puts a raised, tilted car back on the ground with no pitch and no roll, keeping its
		// yaw.
		p.Do("press R");
		Assert.Equal(0f, car.transform.position.y, 3);
		Assert.Equal(0f, car.transform.eulerAngles.x, 1);
		Assert.Equal(0f, car.transform.eulerAngles.z, 1);
		p.Clean();
	}
}

public class DrivingRuleTests
{
	[Fact]
	public void NextCarWrapsFromTheLastToTheFirst()
	{
		AutoSelector s = new AutoSelector();
		s.setup(3);
		s.nextCar(1); Assert.Equal(2, s.id);
		s.nextCar(1); Assert.Equal(3, s.id);
		// setup(3) gives three cars, so the step after car 3 wraps back to car 1 and sets changed.
		s.nextCar(1); Assert.Equal(1, s.id);
		Assert.True(s.changed);
	}

	/// <summary>
	/// Builds a bare car with forward limits −3 to 6, turn limits −60 to 60, no lights and both
	/// wheels on the ground. An infinite speed aim keeps the aim from capping the throttle. One
	/// frame is run before the car is returned.
	/// </summary>
	static AutoController Car()
	{
		Player.NewScene();
		AutoController ac = new GameObject("Car").AddComponent<AutoController>();
		ac.fore.limit = new Vector2(-3, 6);
		ac.turn.limit = new Vector2(-60, 60);
		ac.devs.engine.reset();
		ac.devs.lights.headLights = new AutoDeviceLight[0];
		ac.devs.lights.brakeLights = new AutoDeviceLight[0];
		ac.contacts.wheel = new Vector2(1, 1);
		ac.fore.speedAim = float.PositiveInfinity;
		Player.Frame();
		return ac;
	}

	[Fact]
	public void ThrottleIsCappedInTheSameDirectionAndFullAgainstTheMotion()
	{
		AutoController ac = Car();
		ac.actions.arrowU.down = true;
		ac.executeActions();
		Assert.Equal(6.06f * 0.04f * 0.04f * 0.4f, ac.fore.speed, 5);

		ac.fore.speed = 2f;
		ac.actions.arrowU.down = false;
		ac.actions.arrowD.down = true;
		ac.executeActions();
		// q = (−3.03 − 2)/−3.03 ≈ 1.66, so braking against forward motion at speed 2 is scaled up
		// to about 2 − 0.0126 ≈ 1.987.
		float q = (-3.03f - 2f) / -3.03f;
		Assert.Equal(2f - 3.03f * 0.05f * 0.05f * q, ac.fore.speed, 4);
	}

	[Fact]
	public void NoThrottleOffTheGroundButDampingAndClamp()
	{
		AutoController ac = Car();
		// With no wheel on the ground, throttle adds nothing.
		ac.contacts.wheel = Vector2.zero;
		ac.actions.arrowU.down = true;
		ac.executeActions();
		Assert.Equal(0f, ac.fore.speed);

		ac.actions.clear();
		ac.fore.speed = 5f;
		ac.executeActions();
		// With no input, the speed is only damped: 5 becomes 4.9.
		Assert.Equal(5f * 0.98f, ac.fore.speed, 4);
		ac.fore.speed = 0.2f;
		// 0.2 damped would be 0.196, but it drops to 0, so small speeds snap to zero.
		ac.executeActions();
		Assert.Equal(0f, ac.fore.speed);
		ac.fore.speed = 9f;
		ac.fore.agile = true;
		ac.actions.arrowU.down = true;
		ac.contacts.wheel = new Vector2(1, 1);
		// A speed of 9 is clamped to the forward limit of 6, even with agile set and throttle
		// held.
		ac.executeActions();
		Assert.Equal(6f, ac.fore.speed);
	}

	[Fact]
	public void BumperSlowsOnlyTowardTheBlockedSide()
	{
		AutoController ac = Car();
		ac.contacts.bumper = new Vector2(1, 0);
		ac.fore.speed = 4f;
		ac.executeActions();
		// A blocked front bumper slows forward motion by a further 0.75 after damping: 4 becomes
		// 2.94.
		Assert.Equal(4f * 0.98f * 0.75f, ac.fore.speed, 4);
		ac.fore.speed = -2f;
		ac.executeActions();
		// Backing away from the blocked side is only damped: −2 becomes −1.96.
		Assert.Equal(-2f * 0.98f, ac.fore.speed, 4);
	}

	[Fact]
	public void RoadMapQuadsCoverTheGridAndRoadsReachTheirNeighbours()
	{
		Player.NewScene();
		RoadMap map = new GameObject("Map").AddComponent<RoadMap>();
		map.initialize(12, 24);
		// quads[0] holds (−55, −55); (−61, 0) and (0, 180) lie outside the grid.
		Assert.Same(map.quads[0], map.findQuadAt(new Vector3(-55, 0, -55)));
		// quads[13] holds (−45, −45), one step up and one step right of quads[0], which fits rows
		// of 12.
		Assert.Same(map.quads[13], map.findQuadAt(new Vector3(-45, 0, -45)));
		Assert.Null(map.findQuadAt(new Vector3(-61, 0, 0)));
		Assert.Null(map.findQuadAt(new Vector3(0, 0, 180)));
		GameObject road = new GameObject("RoadK1");
		road.transform.position = new Vector3(5, 0, 5);
		map.all.roads.Add(road);
		// mapRoads places a road in the quad that holds its position and in the neighbouring quads
		// toward +x and +z, but not in the one holding (−1, −1).
		map.mapRoads();
		Assert.Contains(road, map.findQuadAt(new Vector3(5, 0, 5)).roads.ToArray());
		Assert.Contains(road, map.findQuadAt(new Vector3(12, 0, 12)).roads.ToArray());
		Assert.Contains(road, map.findQuadAt(new Vector3(10.5f, 0, 0.5f)).roads.ToArray());
		Assert.DoesNotContain(road, map.findQuadAt(new Vector3(-1, 0, -1)).roads.ToArray());
	}
}
