/*
 * Plays the game through Play scripts (key holds, taps, frame counts) and checks fuelling, the
 * engine, the bus doors, riders and exhaust smoke. BusTests follows each feature across many
 * frames in a fresh Play and ends with Clean. BusRuleTests calls the objects' own update steps by
 * hand to pin down what one frame may change. Until is always given a frame bound, so a stalled
 * feature ends the wait instead of hanging.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BusTests
{
	/// <summary>
	/// Sounds sit under the Audios object, so "Tank/TankFillUp10" reads the source at
	/// Audios/Tank/TankFillUp10.
	/// </summary>
	static bool Playing(Play p, string sound) { return p.Get<AudioSource>("Audios/" + sound).isPlaying; }

	[Fact]
	public void TankFillsAtTheStationAndFuelFallsWhileDriving()
	{
		Play p = new Play();
		AutoController car = p.Car("MiniYellow");
		// A second trigger volume over the front half: the car leaves when its last one does.
		BoxCollider whole = p.Get<BoxCollider>("Autos/MiniYellow/Trigger");
		BoxCollider front = whole.gameObject.AddComponent<BoxCollider>();
		front.isTrigger = true;
		// For a trigger of length L, the new box spans from the old centre to the front end: it is
		// shifted forward by L/4 and is L/2 long.
		front.center = whole.center + new Vector3(0, 0, whole.size.z / 4);
		front.size = new Vector3(whole.size.x, whole.size.y, whole.size.z / 2);
		p.Do("hold UpArrow");
		// The car is driven forward until it reaches the fuel pump and the tank connects; letting
		// go of the key then leaves it standing there.
		p.Until(() => car.tank.connected, 1500);
		p.Do("release UpArrow");
		p.Until(() => car.tank.fuel.level > 0f, 30);
		// Fuel goes up in twelfths, so the first step shows exactly 1/12.
		Assert.Equal(1f / 12f, car.tank.fuel.level, 4);
		Assert.True(Playing(p, "Tank/TankFillUp10"));
		p.Frames(27);
		// 27 frames later the second step has come in, giving 2/12.
		Assert.Equal(2f / 12f, car.tank.fuel.level, 3);
		p.Until(() => car.tank.isfull, 400);
		// TankFillUp11 is the sound for a full tank; it has to stop on its own within the next 90
		// frames.
		Assert.True(Playing(p, "Tank/TankFillUp11"));
		p.Frames(90);
		Assert.False(Playing(p, "Tank/TankFillUp11"));
		// A full tank puts the dashboard fuel needle at 50 degrees.
		Assert.Equal(50f, p.Find("Dashboard/Fuelometer/Needle").transform.localEulerAngles.z, 1);
		// The fuel gauge copies the pump's colour and scale.
		Assert.Equal(car.tank.pump.bcolor, p.Cars.guiCon.fuelometer.blendRender.color);
		Assert.Equal(car.tank.pump.gscale, p.Cars.guiCon.fuelometer.pumpGob.transform.localScale);

		p.Do("hold UpArrow");
		p.Until(() => !car.tank.connected, 900);
		// The car counts as driven off only once the rear edge of the whole trigger, position.z
		// minus half its length, is past z 18, after the front box has already left. A level below
		// 1 shows that driving burned fuel.
		Assert.True(car.transform.position.z - whole.size.z / 2 > 18f);
		Assert.True(car.tank.fuel.level < 1f);
		p.Clean();
	}

	[Fact]
	public void EngineStartsAndStopsWithTimedSounds()
	{
		Play p = new Play();
		AutoEngine engine = p.Car("BusYellow").bc.engine;
		// Two N presses move the selection from the first car to the bus, so the E key acts on the
		// bus engine.
		p.Do("press N", "press N", "press E");
		Assert.Equal(AutoEngineState.Starting, engine.state);
		Assert.True(engine.motorIgnite.isPlaying);
		// The ignition sound plays first; the uproar sound follows 24 frames later.
		p.Frames(24);
		Assert.True(engine.motorUproar.isPlaying);
		p.Until(() => engine.state == AutoEngineState.Running, 70);
		Assert.True(p.Car("BusYellow").devs.engine.isOn);
		Assert.True(engine.motorIdling.isPlaying);
		// Tapping the on-screen E key stops the engine just as the E key does.
		p.Do("tap Dashboard/Keys/IconE");
		Assert.Equal(AutoEngineState.Stopping, engine.state);
		p.Frames(60);
		Assert.False(engine.motorIdling.isPlaying);
		// After 60 frames the idling loop has ended and the stopping sound has taken over.
		Assert.True(engine.motorStopping.isPlaying);
		p.Until(() => engine.state == AutoEngineState.Off, 30);
		Assert.False(p.Car("BusYellow").devs.engine.isOn);

		// One more N moves the selection on to MiniBlue, which shows that E only acts on the
		// selected car.
		p.Do("press N", "press E");
		Assert.Equal(AutoEngineState.Starting, p.Car("MiniBlue").mc.engine.state);
		p.Clean();
	}

	[Fact]
	public void DoorsSwingOpenCloseAndReverse()
	{
		Play p = new Play();
		BusDoors doors = p.Car("BusYellow").bc.doors;
		p.Do("press N", "press N", "press D");
		Assert.Equal(BusDoorsState.Opening, doors.state);
		p.Until(() => doors.state == BusDoorsState.Open, 120);
		// The two door pivots swing in opposite directions, so fully open reads 90 on one and 270
		// (that is, −90) on the other.
		Assert.Equal(90f, p.Find("BusYellow/Complex/Doors/Piv1").transform.localEulerAngles.y, 1);
		Assert.Equal(270f, p.Find("BusYellow/Complex/Doors/Piv2").transform.localEulerAngles.y, 1);
		// Pressing D 20 frames after the doors open starts closing them; pressing D again while
		// they move turns them back to opening.
		p.Do("press D", "frames 20");
		Assert.Equal(BusDoorsState.Closing, doors.state);
		p.Do("press D");
		Assert.Equal(BusDoorsState.Opening, doors.state);
		p.Clean();
	}

	[Fact]
	public void ResidentsRideTheBusToAnotherStop()
	{
		Play p = new Play();
		AutoController bus = p.Car("BusYellow");
		GuyController guy = p.Get<GuyController>("Guys/Guy1");
		// A bus with fewer seat meshes than its capacity still loads its seats.
		p.Find("BusYellow/Complex/People").transform.GetChild(9).parent = null;
		// loadComps runs again after the detach, so it reads the shorter list of seat meshes.
		bus.bc.people.loadComps();
		p.Do("press N", "press N", "press D");
		// With the doors open at the stop, the resident boards within 1200 frames.
		p.Until(() => guy.phase == GuyPhase.RidingBus, 1200);
		// A rider's own object is hidden and the first seat mesh shows him instead.
		Assert.False(guy.gameObject.activeSelf);
		Assert.True(bus.bc.people.count >= 1);
		Assert.True(bus.bc.people.guys[0].render.enabled);
		// Boarding scores at least 5.
		p.Until(() => Scoring.score.value >= 5f, 60);

		// The doors are closed and given 100 frames to finish before the bus drives past z 55 and
		// coasts to a stop.
		p.Do("press D", "frames 100", "hold UpArrow");
		p.Until(() => bus.transform.position.z > 55f, 2400);
		p.Do("release UpArrow");
		p.Until(() => bus.fore.speed == 0f, 300);
		// The score is saved here, so the check below counts only what leaving the bus adds.
		float score = Scoring.score.value;
		p.Do("press D");
		p.Until(() => guy.phase == GuyPhase.LeaveBus, 600);
		Assert.True(guy.gameObject.activeSelf);
		// The resident got off at a different stop from the one where he boarded.
		Assert.NotEqual(guy.trip.bstop1, guy.trip.bstop2);
		p.Until(() => Scoring.score.value >= score + 10f, 60);
		// Once he is off, the resident goes back to looking for a bus stop.
		p.Until(() => guy.phase == GuyPhase.FindBusStop, 320);
		p.Clean();
	}

	[Fact]
	public void ExhaustWakesSmokeThatDriftsGrowsFadesAndSleeps()
	{
		Play p = new Play();
		// Exhaust balls come from the pool in Smoking.balls; the test waits for any ball to wake.
		p.Until(() => Smoking.balls.items.Any(i => i.sm.state == SmokeState.Active), 60);
		SmokeItem ball = Smoking.balls.items.First(i => i.sm.state == SmokeState.Active);
		// The start position, size and alpha are sampled one frame after waking.
		p.Frames(1);
		Vector3 at = ball.go.transform.position;
		float size = ball.radS, alpha = ball.sren.color.a;
		Assert.True(ball.go.activeSelf);
		// After 60 frames the ball has drifted and grown.
		p.Frames(60);
		Assert.NotEqual(at, ball.go.transform.position);
		Assert.True(ball.radS > size);
		p.Frames(70);
		// About 130 frames after waking the ball is fading, with a lower alpha than at the start.
		Assert.Equal(SmokeState.Fading, ball.sm.state);
		Assert.True(ball.sren.color.a < alpha);
		p.Frames(125);
		// 125 frames later it is asleep and its object is hidden, ready to be used again.
		Assert.Equal(SmokeState.Asleep, ball.sm.state);
		Assert.False(ball.go.activeSelf);
		p.Clean();
	}
}

public class BusRuleTests
{
	[Fact]
	public void EngineTakesOneStepAFrameAndStopsOnlyWhenRunning()
	{
		// The scene is built only so that GameObject.Find can reach the cars; the Play object
		// itself is not kept.
		new Play();
		AutoEngine engine = GameObject.Find("Autos/MiniBlue").GetComponent<AutoController>().mc.engine;
		engine.stateChange = true;
		engine.updateState();
		Assert.Equal(AutoEngineState.Starting, engine.state);
		// A change request while the engine is Starting is ignored.
		engine.stateChange = true;
		engine.updateState();
		Assert.Equal(AutoEngineState.Starting, engine.state);
		// Each pass ticks the timer and then takes at most one state step; 90 passes carry it from
		// Starting to Running.
		for (int i = 0; i < 90; i++) { engine.updateTimer(); engine.updateState(); }
		Assert.Equal(AutoEngineState.Running, engine.state);
		// A change request while Running begins stopping the engine.
		engine.stateChange = true;
		engine.updateState();
		Assert.Equal(AutoEngineState.Stopping, engine.state);
	}

	[Fact]
	public void DoorsTakeOneStepAFrameAndAChangeWhileMovingReverses()
	{
		new Play();
		BusDoors doors = GameObject.Find("Autos/BusYellow").GetComponent<BusController>().doors;
		doors.nextState();
		doors.updateState();
		Assert.Equal(BusDoorsState.Opening, doors.state);
		// Without a new request, updateState leaves the doors Opening.
		doors.updateState();
		Assert.Equal(BusDoorsState.Opening, doors.state);
		// After one animation step while opening, a request turns the doors around to Closing.
		doors.animate();
		doors.nextState();
		doors.updateState();
		Assert.Equal(BusDoorsState.Closing, doors.state);
		// Ten animate-and-update passes are enough to close the doors again after that single
		// opening step, and the angle ends at exactly 0.
		for (int i = 0; i < 10; i++) { doors.animate(); doors.updateState(); }
		Assert.Equal(BusDoorsState.Closed, doors.state);
		Assert.Equal(0f, doors.angle.value);
	}

	[Fact]
	public void TankFillsInTwelfthsSoundsFullOnceAndNeverDropsBelowZero()
	{
		Play p = new Play();
		AutoController car = p.Car("MiniBlue");
		AutoTank tank = car.tank;
		tank.fillup = true;
		// A fill request adds one twelfth.
		tank.updateFrame(true);
		Assert.Equal(1f / 12f, tank.fuel.level, 5);
		tank.fillup = true;
		// A second request before any frames have passed adds nothing.
		tank.updateFrame(true);
		Assert.Equal(1f / 12f, tank.fuel.level, 5);
		// Starting from 11/12, the next step after 30 frames fills the tank and starts the
		// full-tank sound.
		tank.fuel.level = 11f / 12f;
		p.Frames(30);
		tank.updateFrame(true);
		tank.fillup = true;
		tank.updateFrame(true);
		Assert.True(tank.isfull);
		AudioSource full = Sounds.ss[Sounds.TankFillUp11];
		Assert.True(full.isPlaying);
		// With the sound stopped, another fill request on a tank that is already full does not
		// start it again.
		full.Stop();
		p.Frames(30);
		tank.updateFrame(true);
		tank.fillup = true;
		tank.updateFrame(true);
		Assert.False(full.isPlaying);

		// At the forward speed limit with the pedal fully down, one driving frame burns 0.05/60,
		// so 0.5 becomes about 0.49917.
		car.fore.speed = car.fore.limit.y;
		car.devs.engine.pedal = 1f;
		tank.fuel.level = 0.5f;
		tank.updateFrame(false);
		Assert.Equal(0.5f - 0.05f / 60f, tank.fuel.level, 5);
		// 0.0001 is less than one frame's burn (about 0.00083), and the level stops at 0 rather
		// than going negative.
		tank.fuel.level = 0.0001f;
		tank.updateFrame(false);
		Assert.Equal(0f, tank.fuel.level);
	}

	[Fact]
	public void StopSearchTakesOnlyANearerStopWithinReach()
	{
		Player.NewScene();
		SceneController sc = new GameObject("Scene").AddComponent<SceneController>();
		BusStopController near = new GameObject("Near").AddComponent<BusStopController>();
		BusStopController far = new GameObject("Far").AddComponent<BusStopController>();
		near.transform.position = new Vector3(6, 0, 0);
		far.transform.position = new Vector3(12, 0, 0);
		// The far stop comes first in the array, so finding the near one cannot depend on array
		// order.
		sc.busStops = new BusStopController[] { far, near };
		GameObject me = new GameObject("Me");
		SceneRouter r = new SceneRouter();
		r.init(sc, me);
		// The first search leaves bstop null; only the second call yields a stop.
		r.findNextGoal(SceneGoalType.BusStop);
		Assert.Null(r.find.bstop);
		r.findNextGoal(SceneGoalType.BusStop);
		Assert.Same(near.gameObject, r.find.bstop);
		// At x 8.5 the near stop is 2.5 away and the far one 3.5, so near is kept.
		me.transform.position = new Vector3(8.5f, 0, 0);
		r.findNextGoal(SceneGoalType.BusStop);
		Assert.Same(near.gameObject, r.find.bstop);
		// At x 11 the far stop is 1 away against 5 for the near one; after two searches the far
		// stop is taken.
		me.transform.position = new Vector3(11, 0, 0);
		r.findNextGoal(SceneGoalType.BusStop);
		r.findNextGoal(SceneGoalType.BusStop);
		Assert.Same(far.gameObject, r.find.bstop);
	}

	[Fact]
	public void LeavingTheBusNeedsAnotherStopThanTheBoardingOne()
	{
		Player.NewScene();
		BusStopController a = new GameObject("A").AddComponent<BusStopController>();
		BusStopController b = new GameObject("B").AddComponent<BusStopController>();
		a.reset(0); b.reset(1);
		a.busArrived = b.busArrived = true;
		// Both stops report a bus, yet the trip still fails while its second stop is the same as
		// the boarding stop.
		GuyBusTrip trip = new GuyBusTrip { bstop1 = a, bstop2 = a };
		Assert.False(trip.busArrivedS2());
		trip.bstop2 = b;
		Assert.True(trip.busArrivedS2());
		b.busArrived = false;
		// It also fails when the second stop has no bus or when no second stop is set.
		Assert.False(trip.busArrivedS2());
		trip.bstop2 = null;
		Assert.False(trip.busArrivedS2());
	}
}
