/*
 * Drives one walking figure each frame. Outside the RidingBus phase it updates its move state from
 * obstacle and goal checks, steers and advances toward the router's goal, and animates its rig; it
 * then runs the current story. The bus-trip story steps through GuyPhase: find a stop, walk there,
 * wait for the bus, walk to and enter its door, ride hidden, step out at a different stop, then
 * start over. start must run first, because it loads the rig and initialises move, router and
 * trip.
 */
using UnityEngine;

public class GuyController : MonoBehaviour
{
	public int id;
	public SceneController sc;
	public CrowdController cc;

	public GuyStory story;
	public GuyPhase phase; 
	public GuyBusTrip trip;

	public GuyRig rig = new GuyRig();
	public GuyMove move = new GuyMove();
	public SceneRouter router = new SceneRouter();

	public void start (SceneController sc, CrowdController cc)
	{
		this.sc = sc;
		this.cc = cc;
		rig.load (this.gameObject);
		move.init ();
		router.init (sc, this.gameObject);
		phase = GuyPhase.Nothing;
		story = GuyStory.Nothing;
		trip.init (this);
	}

	public void updateFrame ()
	{
		if (phase != GuyPhase.RidingBus)
		{
			updateMoveStates ();
			updateMoveVectors ();
			moveGameObject ();
		}

		updateStories ();
	}

	public void startStory (GuyStory s)
	{
		story = s;
		trip.clearFlags ();

		if (story == GuyStory.Nothing) phase = GuyPhase.Nothing;
		// A new trip enters FindBusStop directly; StartBusTrip is reached only after a ride, where
		// it restarts the phase timer.
		if (story == GuyStory.BusTrip) phase = GuyPhase.FindBusStop;
	}

	public void updateStories ()
	{
		if (story == GuyStory.BusTrip) updateStoryBusTrip ();
	}

	public void updateStoryBusTrip ()
	{
		trip.updateFlags ();

		switch (phase)
		{
		// PHASE: StartBusTrip 
		case GuyPhase.StartBusTrip:
			trip.phaseStart ();
			phase = GuyPhase.FindBusStop;
			break;
		case GuyPhase.FindBusStop:
			router.findNextGoal(SceneGoalType.BusStop);
			router.updateFoundGoal(SceneGoalType.BusStop);
			// A stop is taken only once 3 seconds have passed since the last phaseStart and the
			// router has found one; the stop kept is the router's goal stop.
			if (trip.phaseSince(3f) & router.find.bstop != null) {
				trip.bstop1 = router.goal.bstop;
				phase = GuyPhase.WalkToBusStop;
			}
			break;
		// PHASE: WalkToBusStop 
		case GuyPhase.WalkToBusStop:
			if (trip.inBusStopRange) 
			{
				phase = GuyPhase.WaitForBus;
			}
			break;
		// PHASE: WaitForBus 
		case GuyPhase.WaitForBus:
			if (trip.busArrivedS1()) 
			{
				router.setGoal (sc.theBus.doorTrigger.gameObject, SceneGoalType.BusDoor, 1f);
				phase = GuyPhase.WalkToBus;
			}
			break;
		// PHASE: WalkToBus
		case GuyPhase.WalkToBus:
			if (cc.trip.busHasStopped)
			{
				router.setGoal (sc.theBus.doorTrigger.gameObject, SceneGoalType.BusDoor, 0f);
				phase = GuyPhase.EnterBus;
			}
			break;
		// PHASE: EnterBus
		case GuyPhase.EnterBus:
			if (trip.onBusDoorSill & cc.trip.busDoorsOpen) 
			{
				// The guy is hidden while riding, and updateFrame skips movement in RidingBus, so
				// the object stays where it boarded until it is moved to the door on exit.
				this.gameObject.SetActive (false);
				sc.theBus.people.addSubGuy (this);
				Scoring.awardPrizeWorld (this.gameObject, 5);
				phase = GuyPhase.RidingBus;
			}
			break;
		// PHASE: RidingBus 
		case GuyPhase.RidingBus:
			// nachsehen, ob Bushaltestelle gefunden
			if (sc.theBus.router.find.bstop != null) 
			{
				trip.bstop2 = sc.theBus.router.goal.bstop;
			}

			// Checken ob der Bus eine andere (neue) Busstation erreicht hat
			if (trip.busArrivedS2() && cc.trip.busHasStopped & cc.trip.busDoorsOpen && cc.trip.busDoorsFree & cc.trip.busLeaveFlow())
			{
				GameObject bus = sc.theBus.doorTrigger.gameObject;
				GameObject goal = router.goal.pointer;

				// The router's pointer object is reused as the exit goal, placed 2 units ahead of
				// the door along its forward axis.
				goal.transform.position = bus.transform.position + bus.transform.forward * 2f;
				goal.transform.rotation = bus.transform.rotation;
				router.setGoal (goal, SceneGoalType.Other, 0f);

				this.gameObject.transform.position = bus.transform.position;
				this.gameObject.transform.rotation = bus.transform.rotation;
				this.gameObject.SetActive(true);

				move.setState (GuyMoveState.Walking);
				trip.phaseStart ();
				sc.theBus.people.addSubGuy (null);
				Scoring.awardPrizeWorld (this.gameObject, 10);
				phase = GuyPhase.LeaveBus;
			}
			break;
		// PHASE: LeaveBus
		case GuyPhase.LeaveBus:
			if (trip.phaseSince (5f))
			{
				phase = GuyPhase.StartBusTrip;
			}
			break;
		}
	}
			
	// MOVE 
	private void updateMoveStates()
	{
		SceneGoal goal = router.goal;
		// Each check below tests the state read here, so at most one transition happens per frame.
		GuyMoveState state = move.state;
		Transform trans = this.gameObject.transform;

		move.hits = Physics.CheckSphere (trans.position + trans.up * 0f + trans.forward * 0.4f, 0.2f, LayerMasks.iStructureAny); 
		goal.distanz = Vector3.Distance (trans.position, goal.go.transform.position);
		goal.reached = (goal.distanz < 0.5f) ? true : false;

		// Aktiv Walking: Betonwand erneut getroffen 
		if (state == GuyMoveState.Walking & (move.hits | goal.reached))
		{
			move.setState (GuyMoveState.Stopping);
		}
		// Aktiv Resting: Weg bringt wandern lohnt sich.
		if (state == GuyMoveState.Resting & !(move.hits | goal.reached))
		{
			move.setState (GuyMoveState.Starting);
		}
		// Aktiv Starting: State-Amp wieder normal 
		if (state == GuyMoveState.Starting & move.stateAmp >= 1f)
		{
			move.setState (GuyMoveState.Walking);
		}
		// Aktiv Stopping: State-Amp goes down to stop
		if (state == GuyMoveState.Stopping & move.stateAmp <= 0f)
		{
			move.setState (GuyMoveState.Resting);
		}
	}

	private void updateMoveVectors()
	{
		float pih = Mathf.PI / 2;

		// get turnSpeed vom GoalAngle	
		Vector3 goalOnMe = this.transform.worldToLocalMatrix.MultiplyPoint3x4 (router.goal.go.transform.position);
		// goalAngle is the goal's bearing in the guy's local frame: 0 straight ahead, positive to
		// the left. For example, a goal directly to the left gives pi/2, so foreSpeedX is 0 and
		// turnSpeedX is -1. A goal behind gives a negative forward speed.
		float goalAngle = Mathf.Atan2 (-goalOnMe.x, goalOnMe.z);

		float foreSpeedX = 1 - Mathf.Abs (goalAngle) / pih;
		float turnSpeedX = -goalAngle / pih;

		// Changes Amp in the moment of START AND STOP
		float stateSteps = Time.deltaTime * 1.2f;
		float stateAmp = move.stateAmp;

		// Aktiv Starting
		if (move.state == GuyMoveState.Starting) stateAmp = Mathf.Clamp (stateAmp + stateSteps, 0f, 1.25f);
		// Aktiv Stopping
		if (move.state == GuyMoveState.Stopping) stateAmp = Mathf.Clamp (stateAmp - stateSteps, 0f, 1.25f);

		// Results
		move.turnSpeed.x = Mathf.Clamp(turnSpeedX * 250, move.turnSpeed.y, move.turnSpeed.z);
		// foreSpeed.z is the top speed, 2 after init. While Starting, stateAmp rises by 1.2 per
		// second, so Walking begins after about 0.83 s with stateAmp possibly a step above 1.
		move.foreSpeed.x = foreSpeedX * move.foreSpeed.z * stateAmp;
		move.stateAmp = stateAmp;
	}

	private void moveGameObject()
	{
		float timedelta = Time.deltaTime;

		transform.position += transform.forward * move.foreSpeed.x * timedelta;
		transform.Rotate(0f, move.turnSpeed.x * timedelta, 0f );
		animateGameObject ();

		move.positionLst = transform.position;
	}

	private void animateGameObject()
	{
		// Rigg animation amp
		Vector3 dp = transform.position - move.positionLst;
		// Only the forward part of this frame's displacement drives the limb cycle, scaled by 7
		// into the phase step.
		Vector3 d1 = Vector3.Project (dp, transform.forward);
		float moveSpeed = d1.magnitude;
		float stateAmp = move.stateAmp;
		float animSpd = moveSpeed * 7f;

		rig.animSet (animSpd);
		rig.animUpdate (stateAmp);
	}
}
