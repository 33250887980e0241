/*
 * Runs one vehicle by moving its transform directly rather than through physics forces, with its
 * state kept in small serializable groups such as motion, devices, contacts, goal and drift. The
 * code expects start() and handout() first. Each frame it expects updateStates (ground and bumper
 * raycasts, shadow probes, driving quality, lights, tank), then feedActions (key, on-screen
 * pointer, speedometer and auto-cruise input), then executeActions (acceleration, toggles,
 * damping) and then moveGameObject. feedActions clears the action flags and speed targets that
 * executeActions consumes, and moveGameObject reads positions.prev for wheel roll before
 * overwriting it. updateGoalRoads and updateSoundSmoke pick a road to steer toward and set sound
 * and smoke by camera distance.
 */
using UnityEngine;
using System;

public class AutoController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to this component's own GameObject; every transform read and write in this
    /// class goes through it.
    /// </summary>
    public GameObject gob;
    public AutoType type;

    public int id;
    public AutoShadows shadows;

    /// <summary>
    /// Forward speed in units per second along transform.forward; dampMotion clamps it to [limit.x,
    /// limit.y], so limit.x is the reverse bound and limit.y the forward one.
    /// </summary>
    public AutoMotion fore = new AutoMotion();
    /// <summary>
    /// Yaw rate in degrees per second, applied with Rotate; arrowL accelerates toward limit.x and
    /// arrowR toward limit.y.
    /// </summary>
    public AutoMotion turn = new AutoMotion();
    public AutoDevices devs = new AutoDevices();
    public AutoPositions positions = new AutoPositions();
    public AutoDirection direction = new AutoDirection();
    public AutoDriving driving = new AutoDriving();
    public AutoContacts contacts = new AutoContacts();
    public AutoWheels wheels = new AutoWheels();
    public AutoGoal goal = new AutoGoal();
    public AutoActions actions = new AutoActions();
    /// <summary>
    /// Collects the goal arrow's lateral offset each frame in updateGoalDrift; qualifyDriving turns
    /// it into an average every half second.
    /// </summary>
    AutoGoalDrift drift = new AutoGoalDrift();
    public AutoCenterMass centerMass = new AutoCenterMass();
    public AutoBanner banner = new AutoBanner();
    public AutoTank tank = new AutoTank();

    RoadMap roadMap;
	[HideInInspector]
    public MiniController mc;
    [HideInInspector]
    public VanController vc;
    [HideInInspector]
    public BusController bc;

	public bool spin;

	public bool Owned=false;

    bool isSelected;

    /// <summary>
    /// Sphere radius and explosion power used in Update on the selected car; a negative power makes
    /// AddExplosionForce push bodies toward the car instead of away.
    /// </summary>
    float radius = 8.0f; 
    float power = -10.0f;


    //--------------------------------------------------------------------------

    void Awake()
    {
        gob = gameObject;
    }

    /// <summary>
    /// Needs gob, so it must run after Awake; it resets the effect, light, engine and brake devices
    /// and the tank, and seeds positions.prev so the first wheel roll is measured from the spawn
    /// point.
    /// </summary>
    public void  start()
    {

        banner.initialize(this);

        positions.prev = gob.transform.position;
        devs.lights.reset(gob);
        devs.sound.reset(1.0f, 12.0f);
        devs.smoke.reset(0.0f, 12.0f);
        devs.engine.reset();
        devs.brakes.reset();
        tank.init(this, 30f, 0.0f, 0.05f);
    }

    /// <summary>
    /// With full == 0 the range scales with the current fuel level, otherwise with a full tank; for
    /// example level 0.5 and capacity 40 give Round(500 * 0.5 * 40) = 10000.
    /// </summary>
    public float getRange(int full)
    {
        if (full == 0) return Mathf.Round(500f*tank.fuel.level*tank.fuel.capacity);
        else return Mathf.Round(500f*tank.fuel.capacity);
    }

    /// <summary>
    /// Returns a fixed 0 or 8; rounding constants leaves them unchanged.
    /// </summary>
    public float getLoad(int full)
    {
        if (full == 0) return Mathf.Round(0.0f);
        else return Mathf.Round(8.0f);
    }

    public float getCondition() {
        return 100f;
    }

    /// <summary>
    /// Each axis of the rigidbody's current centre of mass is multiplied by scale and then offset
    /// by shift, e.g. (0, 0.5, 0.2) with scale (1, 0.5, 1) and shift (0, -0.1, 0) gives (0, 0.15,
    /// 0.2). Because it starts from the current value, repeated calls compound. Old and new values
    /// are kept as three-decimal strings.
    /// </summary>
    public void tweakCenterOfMass(AutoCenterMass cm)
    {
        Rigidbody rb = gob.GetComponentInParent<Rigidbody>();
        Vector3 com = rb.centerOfMass;
        Vector3 nom = new Vector3(com.x * cm.scale.x + cm.shift.x,
                                     com.y * cm.scale.y + cm.shift.y,
                                     com.z * cm.scale.z + cm.shift.z);
        rb.centerOfMass = nom;
        centerMass.shift = cm.shift;
        centerMass.scale = cm.scale;
        centerMass.myOld = com.ToString("0.000");
        centerMass.myNew = nom.ToString("0.000");
    }

    /// <summary>
    /// Needs a scene object named "AutoGoals" as parent and a prefab with at least two
    /// MeshRenderers; reading .material gives each renderer its own material instance, so the
    /// colour affects only this arrow.
    /// </summary>
    public void createGoalArrow(GameObject arrowPrefab, Color color)
    {
        goal.arrow = Instantiate(arrowPrefab);
        goal.arrow.name = gob.name + "Goal";
        goal.arrow.transform.parent = GameObject.Find("AutoGoals").transform;
        MeshRenderer[] mrs = goal.arrow.GetComponentsInChildren<MeshRenderer>();
        mrs[0].material.color = color;
        mrs[1].material.color = color;
    }

    /// <summary>
    /// The road map stored here is what findRoadsAhead queries, so handout must come before
    /// updateGoalRoads.
    /// </summary>
    public void handout(RoadMap map, ThreeLiners threels)
    {
        roadMap = map;
        banner.handout(threels);
    }

    public void initShadowSprites(bool useShadow)
    {
        // Expects child objects at "Shadow/S1" and "Shadow/S2" under the car.
        shadows.s1.initSprite(gob.transform.FindChild("Shadow/S1").gameObject, useShadow);
        shadows.s2.initSprite(gob.transform.FindChild("Shadow/S2").gameObject, useShadow);
    }

    public void updateShadowSprites()
    {
        shadows.s1.updateSprite(gob);
        shadows.s2.updateSprite(gob);
    }

    //--------------------------------------------------------------------------

    public void updateStates(AutoSelector asel)
    {
        // Cached so Update, which runs outside this call chain, knows whether to pull nearby
        // search items.
        isSelected = asel.id == id;

        // Contacts are refreshed first so that executeActions later in the frame sees current
        // ground and bumper hits; qualifyDriving runs before adaptDriving because it advances
        // calmSince.
        updateContacts();
        updateShadowState(shadows.s1, gob.transform);
        updateShadowState(shadows.s2, gob.transform);
        qualifyDriving();
        adaptDriving();
        updateLights();
        updateTank(asel);
    }

    /// <summary>
    /// Four raycasts store 1 or 0 per probe. Each wheel ray starts 0.1 above the pivot at the
    /// wheel's forward offset and is 0.3 long, so ground up to 0.2 below the pivot counts. The
    /// front bumper ray starts halfway to the bumper at height 0.35 and ends 0.16 past it: with
    /// bumper.x = 2 it starts 1 ahead and reaches 2.16.
    /// </summary>
    void updateContacts()
    {
        bool hit;
        Ray ray;
        Transform tr = gob.transform;

        ray = new Ray(tr.position + tr.up * 0.1f + tr.forward * positions.wheel.x, -tr.up);
        hit = Physics.Raycast(ray, 0.3f, LayerMasks.iStructureAny);
        contacts.wheel.x = hit ? 1 : 0;

        ray = new Ray(tr.position + tr.up * 0.1f + tr.forward * positions.wheel.y, -tr.up);
        hit = Physics.Raycast(ray, 0.3f, LayerMasks.iStructureAny);
        contacts.wheel.y = hit ? 1 : 0;

        ray = new Ray(tr.position + tr.up * 0.35f + tr.forward * positions.bumper.x*0.5f, tr.forward);
        hit = Physics.Raycast(ray, positions.bumper.x * 0.5f + 0.16f, LayerMasks.iStructureAny);
        contacts.bumper.x = hit ? 1 : 0;

        ray = new Ray(tr.position + tr.up * 0.35f + tr.forward * positions.bumper.y * 0.5f, -tr.forward);
        // Negating bumper.y gives a positive cast length, which only works if the rear bumper
        // offset is stored as a negative forward distance; the ray points backward from that
        // offset.
        hit = Physics.Raycast(ray, -positions.bumper.y * 0.5f + 0.1f, LayerMasks.iStructureAny);
        contacts.bumper.y = hit ? 1 : 0;
    }

    /// <summary>
    /// Writes the light's enabled flag only when it differs from the requested state.
    /// </summary>
    void updateLights()
    {
        if (devs.lights.headLightOn != devs.lights.headLight.enabled) 
            devs.lights.headLight.enabled = devs.lights.headLightOn;
    }

    void updateTank(AutoSelector asel)
    {
        bool selected = id == asel.id;
        // fillup is only ever set here, and only for the selected car while the tank reports
        // connected; the non-short-circuit & evaluates both sides.
        if (selected & tank.connected) tank.fillup = true;
        tank.updateFrame (selected);
    }

    /// <summary>
    /// Casts straight down in world space from 0.1 above the car, at the shadow's forward offset
    /// pos.z, for 4 units using LayerMasks.iStructureNotCar. On a miss the old point and normal
    /// stay, but updateSprite hides the sprite because grndHit is false.
    /// </summary>
    void updateShadowState(AutoShadow shadow, Transform t)
    {
        RaycastHit hitinfo;
        Ray ray = new Ray(t.position + Vector3.up * 0.1f + t.forward * shadow.pos.z, Vector3.down);

        shadow.grndHit = Physics.Raycast(ray, out hitinfo, 4f, LayerMasks.iStructureNotCar);

        if (shadow.grndHit)
        {
            shadow.grndPoint = hitinfo.point;
            shadow.grndNormal = hitinfo.normal;
        }
    }

    void Update()
    {
		//Turning car indicator
		if (spin)
		{
				// Spins the car at 90 degrees per second around world up while spin is set.
				transform.Rotate (Vector3.up, 90*Time.deltaTime);
		}

        // Only for the selected car, every rigidbody tagged "SearchItem" within radius 8 gets a
        // force of power -10 toward the car each frame.
        if (isSelected)
        {
			Vector3 explosionPos = transform.position;
			Collider[ ] colls = Physics.OverlapSphere ( explosionPos, radius );
			foreach (Collider coll in colls) {
				//only add force to certain objects within collision radius
				if (coll.tag=="SearchItem"){
					if (coll) {
						if ( coll.GetComponent<Rigidbody>() )
						coll.GetComponent<Rigidbody>().AddExplosionForce( power, explosionPos, radius, 0.0f );
					}
				}
			}
		}
    }

    /// <summary>
    /// Input from several sources is merged into this car's actions: the selected car gets keys,
    /// pointer and speedometer input, and auto-cruise, when on, adds its own throttle and steering
    /// on top, including for the selected car.
    /// </summary>
    public void feedActions(AutoSelector asel, AutoActions aa, AutoPointer ap, Camera mainCam, Camera guiCam, GuiSpeedometer sm)
    {
        actions.clear();

        // PositiveInfinity serves as the "no speed target" marker that synchronizeSpeeds and
        // addTouchForeSpeed test for, so every frame starts with no target and agile cleared.
        clearMotions(ap);
        updateGoalDrift();

        // Pedals drop to zero each frame and are set again only by this frame's throttle, brake or
        // pointer input, which also drives the brake-light materials.
        devs.engine.pedal = 0f;
        devs.brakes.pedal = 0f;

        if (id == asel.id)
        {
            feedKeyInputActions(aa);
            updatePointerPos(ap, aa, mainCam, guiCam);
            addPointerActions(ap, mainCam, guiCam);
            synchronizeSpeeds(ap, sm);
        } 
        if (devs.autoCruise) {
            feedAutoCruiseActions();
        }
    }

    void clearMotions(AutoPointer ap)
    {
        fore.speedAim = float.PositiveInfinity;
        fore.agile = false;
        ap.speedAim = float.PositiveInfinity;
        turn.agile = false;
    }

    /// <summary>
    /// The dot product of the car's right vector with the unit direction to the goal arrow lies in
    /// [-1, 1]: positive means the arrow is to the right. An arrow 45 degrees to the right gives
    /// about 0.707.
    /// </summary>
    void updateGoalDrift()
    {
        if (goal.road == null) return;
        Vector3 v = goal.arrow.transform.position - gob.transform.position;
        float d = Vector3.Dot(gob.transform.right, v.normalized);
        drift.now = d;
        drift.sum += d;
        drift.count += 1;
    }

    void feedKeyInputActions(AutoActions aa)
    {
        // OR keeps any flag already set in this car's actions and adds the shared key state on
        // top.
        actions.arrowU.down |= aa.arrowU.down;
        actions.arrowD.down |= aa.arrowD.down;
        actions.arrowL.down |= aa.arrowL.down;
        actions.arrowR.down |= aa.arrowR.down;
        actions.keyA.down |= aa.keyA.down;
        actions.keyL.down |= aa.keyL.down;
        actions.keyR.down |= aa.keyR.down;
        actions.keyE.down |= aa.keyE.down;
    }

    /// <summary>
    /// Throttle is held only while |drift| &lt; 0.6, that is while the arrow is within about 37
    /// degrees of straight ahead. Steering is proportional: drift 0.25 with turn.limit.y 90 adds
    /// 0.25 * 90 * 1.6 = 36 degrees per second to turnAuto.
    /// </summary>
    void feedAutoCruiseActions()
    {
        if (goal.road == null) return;

        float signDrift = drift.now;
        float absDrift = Mathf.Abs(drift.now);

        if (absDrift < 0.6f) actions.arrowU.down = true;
        if (absDrift > 0f) actions.turnAuto += signDrift * turn.limit.y * 1.6f;
    }

    /// <summary>
    /// Pointer state machine: Off goes to Start when nav is held, Start puts the joystick origin at
    /// screen point (160, 180) and moves to Stay, Stay tracks the finger until release moves it to
    /// End, and End returns to Off. Init shows the markers once and then drops to Off.
    /// </summary>
    void updatePointerPos(AutoPointer ap, AutoActions aa, Camera mainCam, Camera guiCam)
    {
        ap.hold = aa.nav.hold;
        if (ap.state == AutoPointerState.Off)
        {
            if (ap.hold) ap.state = AutoPointerState.Start;
        }
        else
        {
	        // cs is the car's screen position slightly above its pivot. card2D keeps the
	        // camera-space x and z of the car's forward vector as screen x and y, dropping
	        // camera-space y, and cardR2D turns that 90 degrees clockwise, (x, y) to (y, -x),
	        // giving the car's right on screen.
	        Vector3 cs = mainCam.WorldToScreenPoint(gob.transform.position+0.25f*Vector3.up);
	        Vector3 cl = mainCam.transform.worldToLocalMatrix.MultiplyVector(gob.transform.forward);
	        Vector3 card2D = new Vector3(cl.x, cl.z, 0f).normalized;
	        Vector3 cardR2D = new Vector3(cl.z, -cl.x, 0f).normalized;

            if (ap.state == AutoPointerState.Start)
            {
                ap.joy.s0 = new Vector3(160f, 180f, 0f);
                ap.joy.s2 = new Vector3(160f, 180f, 0f);
                ap.setState(AutoPointerState.Stay);
            }
            else if (ap.state == AutoPointerState.Stay)
            {
                if (!ap.hold)
                {
                    ap.setState(AutoPointerState.End);
                    return;
                }
	            ap.car.s0 = cs;
	            // Both car markers sit 5% of the screen height away from the car's screen point,
	            // one ahead and one to the right.
	            ap.car.s1 = cs + card2D * Screen.height * 0.05f;
	            ap.car.s2 = cs + cardR2D * Screen.height * 0.05f;
	            ap.joy.s1 = aa.nav.spos;
	            float dx = ap.joy.s1.x - ap.joy.s0.x;
	            float dy = ap.joy.s1.y - ap.joy.s0.y;
	            // atan2 gives the finger's angle from the origin and 90 is added for the marker's
	            // z rotation; a finger straight above the origin (dx 0, dy positive) gives 90 + 90
	            // = 180.
	            float ang = Mathf.Atan2(dy, dx) * 180f / Mathf.PI + 90f;
	            ap.joy.g2.transform.eulerAngles = new Vector3(0f, 0f, ang);
            updatePointerGobs(ap, mainCam, guiCam, true);
	    }
            else if (ap.state == AutoPointerState.End) ap.setState(AutoPointerState.Off);
            else if (ap.state == AutoPointerState.Init)
            {
                updatePointerGobs(ap, mainCam, guiCam, true);
                ap.state = AutoPointerState.Off;
            }
        }
    }

    /// <summary>
    /// Places the three joystick and three car markers in the GUI camera's world space, or at the
    /// origin when show is false.
    /// </summary>
    void updatePointerGobs(AutoPointer ap, Camera mainCam, Camera guiCam, bool show)
    {
        ap.joy.g0.transform.position = show ? screenPosToGui(ap.joy.s0, mainCam, guiCam) : Vector3.zero;
        ap.joy.g1.transform.position = show ? screenPosToGui(ap.joy.s1, mainCam, guiCam) : Vector3.zero;
        ap.joy.g2.transform.position = show ? screenPosToGui(ap.joy.s2, mainCam, guiCam) : Vector3.zero;
        ap.car.g0.transform.position = show ? screenPosToGui(ap.car.s0, mainCam, guiCam) : Vector3.zero;
        ap.car.g1.transform.position = show ? screenPosToGui(ap.car.s1, mainCam, guiCam) : Vector3.zero;
        ap.car.g2.transform.position = show ? screenPosToGui(ap.car.s2, mainCam, guiCam) : Vector3.zero;
    }

    void fixPointerPos(AutoPointer ap, Camera mainCam, Camera guiCam)
    {
        Vector3 vd = (ap.joy.s0 - ap.joy.s1).normalized;
        float ld = Vector3.Distance(ap.joy.s0, ap.joy.s1);
        float lmin = ap.range - ap.range / (ap.scale * 0.68f);
        float lmax = ap.range + ap.range / (ap.scale * 0.84f);
        if (ld < lmin)
        {
            ap.joy.s0 = ap.joy.s1 + vd * lmin;
            ap.joy.s2 = ap.joy.s0;
        }
        if (ld > lmax)
        {
            ap.joy.s0 = ap.joy.s1 + vd * lmax;
            ap.joy.s2 = ap.joy.s0;
        }
    }

    /// <summary>
    /// Goes through viewport coordinates so the two cameras may differ in resolution; z = 1 puts
    /// the result one unit in front of the GUI camera.
    /// </summary>
    Vector3 screenPosToGui(Vector3 spos, Camera mainCam, Camera guiCam)
    {
        Vector3 vector = mainCam.ScreenToViewportPoint(spos);
        vector.z = 1f;
        return guiCam.ViewportToWorldPoint(vector);
    }

    //--------------------------------------------------------------------------

    public void addPointerActions(AutoPointer ap, Camera mainCam, Camera guiCam)
    {
        if (ap.state == AutoPointerState.Stay)
        {
Vector2 v1 = -(ap.joy.s1 - ap.joy.s0);
Vector2 v2 = (ap.car.s2 - ap.car.s0);
float dd = Vector3.Dot(v2.normalized, v1.normalized);
float ad = Mathf.Abs(dd);
if (ad > 0f) {
	actions.turnAuto += dd * turn.limit.y * 1f;
    turn.agile = true;
}
            // With one finger, the distance from finger to origin, measured against 24% of screen
            // height, sets the speed target. For a screen height of 1000 the reference is 240 px.
            // A finger 120 px away gives v 0.5, f -0.5, h = Clamp01(1.2) = 1, so the full forward
            // target limit.y. At 300 px it gives f 0.25, h 0.6, so the target is 0.6 * limit.x in
            // reverse. |f| below 0.05 sets no target.
            if (Game.Controls.fingersUsed == 1)
            {
                float v = v1.magnitude / (Screen.height * 0.24f);
                float h = 0f;
                float f = v-1f;
                float split = Mathf.Abs(f);
                float spf = 2.4f;

                if (split >= 0.05f)
                {
                    if (f < 0f)
                    {
                        h = Mathf.Clamp01(-f * spf);
                        ap.speedAim = fore.limit.y * h;
                        devs.engine.pedal = 1f;
                    }
                    else
                    {
                        h = Mathf.Clamp01(f * spf);
                        ap.speedAim = fore.limit.x * h;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every 0.5 s the window's mean drift becomes avg1 and the previous mean avg0, both scaled by
    /// 1000 into curving. The checks override in order, so the last matching one wins: a change
    /// above 100 is Wild, up to 100 Curving, up to 30 Calm, and current |drift| &gt; 0.15 forces
    /// Turning. calmSince gains 0.5 per window and resets on a change above 60. Example: avg0 0.02,
    /// avg1 0.07 gives a change of 50, so the result is Curving and calmSince keeps growing.
    /// </summary>
    void qualifyDriving()
    {
        if ((Time.time - drift.time) >= 0.5f)
        {
            drift.time = Time.time;
            drift.avg0 = drift.avg1;
            drift.avg1 = (drift.count < 1) ? 0f : drift.sum / drift.count;
            drift.sum = 0f; drift.count = 0f;
            driving.curving.x = Mathf.Round (drift.avg1*1000);
            driving.curving.y = Mathf.Round((drift.avg1-drift.avg0)*1000);
            float adrift = Mathf.Abs(driving.curving.y);
            if (adrift > 100f) driving.quality = AutoDriveQuality.Wild;
            if (adrift <= 100f) driving.quality = AutoDriveQuality.Curving;
            if (adrift <= 30f) driving.quality = AutoDriveQuality.Calm;
            if (Mathf.Abs(drift.now) > 0.15f) driving.quality = AutoDriveQuality.Turning;
            driving.calmSince += 0.5f;
            if (adrift > 60f) driving.calmSince = 0f;
            // Comparing favored with 0 means Left is stored below zero, Straight as zero and Right
            // above zero.
            if (direction.favored < 0) direction.favoredIfo = "<<  Tendency Left";
            if (direction.favored == 0) direction.favoredIfo = "||  Follow Straight";
            if (direction.favored > 0) direction.favoredIfo = ">>  Tendency Right";
        }
    }

    /// <summary>
    /// After 4 s of calm during auto-cruise, Random.Range(0, 4) returns 0 to 3, so Straight is
    /// picked with chance 2/4 and Left or Right with 1/4 each.
    /// </summary>
    void adaptDriving()
    {
        if (devs.autoCruise && direction.canChange & driving.calmSince >= 4f)
        {
            driving.calmSince = 0f;
            int f = UnityEngine.Random.Range(0, 4);
            if (f == 0) direction.favored = AutoDirections.Left;
            if (f == 1) direction.favored = AutoDirections.Straight;
            if (f == 2) direction.favored = AutoDirections.Straight;
            if (f == 3) direction.favored = AutoDirections.Right;
        }
    }

    /// <summary>
    /// Speedometer values are ten times motion speeds. With one finger a pointer target wins and is
    /// written back so the gauge follows it, otherwise a speedometer target applies. With two
    /// fingers only the speedometer counts. The actual speed is always shown.
    /// </summary>
    public void synchronizeSpeeds(AutoPointer ap, GuiSpeedometer sm)
    {
        bool usePointer = ap.speedAim != float.PositiveInfinity;
        bool useSpeedom = sm.speedAim != float.PositiveInfinity;

        if (Game.Controls.fingersUsed == 1){
			if (usePointer) {
				fore.speedAim = ap.speedAim;
				fore.agile = true;
				sm.speedAim = ap.speedAim * 10f;
			}
			if (!usePointer && useSpeedom) {
				fore.speedAim = sm.speedAim / 10f;
				fore.agile = true;
			} 
        }
        else if (Game.Controls.fingersUsed == 2 && useSpeedom) {
            fore.speedAim = sm.speedAim / 10f;
            fore.agile = true;
        }
        sm.speedAc = fore.speed * 10f;
    }

    //--------------------------------------------------------------------------

    public void executeActions()
    {
        // Throttle and brake need at least one wheel probe touching ground, while steering only
        // needs the engine on.
        bool onGround = contacts.wheel.x + contacts.wheel.y > 0f;

        if (devs.engine.isOn)
        {
			if (onGround) {
	            if (actions.arrowU.down) {
	                // Aiming 1% past the limit lets the shrinking approach in accelerate actually
	                // reach limit.y, where the clamp in dampMotion then holds it.
	                fore.speed += accelerate(fore.speed, fore.limit.y*1.01f, 0.04f);
	                fore.agile = true;
	                devs.engine.pedal = 1f;
	            }
	
	            if (actions.arrowD.down) {
	                fore.speed += accelerate(fore.speed, fore.limit.x*1.01f, 0.05f);
	                fore.agile = true;
	                devs.brakes.pedal = 1f;
	            }
			}
            if (actions.arrowL.down) {
                turn.speed += accelerate(turn.speed, turn.limit.x*1.05f, 0.07f);
                turn.agile = true;
            }

            if (actions.arrowR.down) {
                turn.speed += accelerate(turn.speed, turn.limit.y*1.05f, 0.07f);
                turn.agile = true;
            }
        }
        if (actions.keyA.down) devs.autoCruise = !devs.autoCruise;
        if (actions.keyL.down) devs.lights.headLightOn = !devs.lights.headLightOn;
        if (actions.keyR.down) rescueMe();

        // Touch targets act after the keys and before damping. Damping runs last; with agile set
        // and f0 = 1 it leaves speed unchanged apart from the clamp.
        addTouchForeSpeed();
        updateLightsMaterial();
        dampMotion(fore, 1f, 0.25f, 0.02f, 0.05f, 0.01f);
        dampMotion(turn, 1f, 0.4f, 0.06f, 0.05f, 0.03f);

        // While a bumper probe hits and the car moves toward that side, speed drops by a quarter
        // each frame: 8, 6, 4.5 and so on.
        if (contacts.bumper.x > 0f & fore.speed > 0f) fore.speed *= 0.75f;
        if (contacts.bumper.y > 0f & fore.speed < 0f) fore.speed *= 0.75f;
    }

    void updateLightsMaterial()
    {
        bool lshown = devs.lights.headLightOn;
        bool lbrake = devs.brakes.pedal == 1f;

        foreach (var l in devs.lights.headLights) updateLightMaterial(l, lshown);
        foreach (var l in devs.lights.brakeLights) updateLightMaterial(l, lbrake);
    }

    /// <summary>
    /// Checks before assigning so sharedMaterial is written only on a real change.
    /// </summary>
    void updateLightMaterial(AutoDeviceLight l, bool lon)
    {
        if (lon && l.renderLeft.sharedMaterial != l.materialOn) l.renderLeft.sharedMaterial = l.materialOn;
        if (!lon && l.renderLeft.sharedMaterial != l.materialOff) l.renderLeft.sharedMaterial = l.materialOff;
        if (lon && l.renderRight.sharedMaterial != l.materialOn) l.renderRight.sharedMaterial = l.materialOn;
        if (!lon && l.renderRight.sharedMaterial != l.materialOff) l.renderRight.sharedMaterial = l.materialOff;
    }

    /// <summary>
    /// time equals delta at 60 fps. When speed and target share a sign, the gain factor is clamped
    /// to [0, 0.4]; against the target it is unclamped and above 1. Example at 60 fps: speed 0,
    /// spmax 10.1, delta 0.04 gives 10.1 * 0.04 * 0.04 * 0.4 ≈ 0.0065. Reversing from 5 toward
    /// -8.08 with delta 0.05 gives quotient ≈ 1.62 and a step of ≈ -0.033. Mathf.Sign(0) is 1, so
    /// starting from rest counts as positive.
    /// </summary>
    float accelerate(float speed, float spmax, float delta)
    {
        float time = delta * Time.deltaTime * 60f;
        bool diffSign = Mathf.Sign(speed) != Mathf.Sign(spmax);
        float qmax = (spmax - speed) / spmax;
        float quotient = diffSign ? qmax : Mathf.Clamp(qmax, 0f, 0.4f);
        return spmax*delta*time*quotient;
    }

    /// <summary>
    /// Moves toward the target by 0.06 per sixtieth of a second (3.6 units/s), or 0.15 (9 units/s)
    /// when target and speed differ in sign; a negative target also lights the brakes.
    /// </summary>
    void addTouchForeSpeed()
    {
        if (!devs.engine.isOn) return;

        if (fore.speedAim != float.PositiveInfinity)
        {
            float dt = Time.deltaTime*60f;
            bool diff = Mathf.Sign(fore.speed) != Mathf.Sign(fore.speedAim);
            float acc = diff ? 0.15f : 0.06f;
            fore.speed = Mathf.MoveTowards(fore.speed, fore.speedAim, acc * dt);
            if (fore.speedAim < 0) devs.brakes.pedal = 1f;
        }
    }

    /// <summary>
    /// Without input this frame, speed above p1 * limit.y decays by f1 per sixtieth of a second,
    /// between p2 and p1 it loses limit.y * f2 per sixtieth, and below p2 it snaps to zero. For
    /// fore with limit.y 10: above 2.5 it loses 2%, from 0.5 to 2.5 it loses 0.1, and under 0.5 it
    /// stops. Both directions use limit.y for these thresholds.
    /// </summary>
    void dampMotion(AutoMotion motion, 
                        float f0, float p1, float f1, float p2, float f2)
    {
        float dt = Time.deltaTime * 60f;
        float speed = motion.speed;
        float speedAbs = Mathf.Abs(motion.speed);
        float lim0 = motion.limit.x;
        float lim1 = motion.limit.y;
        if (motion.agile) speed *= f0;
        else if (speedAbs > lim1 * p1) speed *= 1f - f1 * dt;
        else if (speedAbs > lim1 * p2) speed -= Mathf.Sign(speed) * lim1 * f2 * dt;
        else speed = 0f;
        motion.speed = Mathf.Clamp(speed, lim0, lim1);
    }

    //--------------------------------------------------------------------------

    public void moveGameObject()
    {
        // Position changes along forward and yaw by turn speed plus auto-steering; prev is updated
        // only after animateWheels has read this frame's displacement.
        float dt = Time.deltaTime;
        gob.transform.position += gob.transform.forward * fore.speed * dt;
        gob.transform.Rotate(0, (turn.speed + actions.turnAuto) * dt, 0);
        animateWheels();
        positions.prev = gob.transform.position;
    }

    public void animateWheels()
    {
        Vector3 movedPos = (gob.transform.position - positions.prev);
        Vector3 move = Vector3.Project(movedPos, gob.transform.forward);
        // Roll is 240 degrees per unit of forward travel, so 0.05 units in a frame turns each
        // rolling wheel by 12 degrees, and backward travel turns it the other way.
        float rollSpeed = Vector3.Dot(move, gob.transform.forward) * 240.0f;
        // The steering angle is 30 degrees at turn.limit.y and scales linearly with turn speed.
        float turnAng = turn.speed / turn.limit.y * 30.0f;
        for (int i = 0; i < wheels.roll.Length; i++) wheels.roll[i].transform.Rotate(0f,rollSpeed,0f);
        for (int i = 0; i < wheels.turn.Length; i++)
        {   Vector3 eas = wheels.turn[i].transform.localEulerAngles; 
            eas.y = turnAng; 
            wheels.turn[i].transform.localEulerAngles = eas;
        }
    }

    //--------------------------------------------------------------------------

    public void updateGoalRoads()
    {
        findRoadsAhead();

        GameObject tryRoad;
        GameObject goalRoad = goal.road;

        tryRoad = goal.roads[0];
        if (direction.favored < 0 & tryRoad != null) goalRoad = tryRoad;
        tryRoad = goal.roads[1];
        if (direction.favored == AutoDirections.Straight & tryRoad != null) goalRoad = tryRoad;
        tryRoad = goal.roads[2];
        if (direction.favored > 0 & tryRoad != null) goalRoad = tryRoad;

        if ((goal.update || goalRoad != goal.road) && goalRoad != null)
        {

            float psign = Vector3.Dot(gob.transform.forward, goalRoad.transform.forward);
            float tsign = Mathf.Sign(psign);
            goal.arrow.transform.position = goalRoad.transform.position 
                                            + goalRoad.transform.right*0.45f*tsign
                                            + Vector3.up * 0.1f;
            goal.arrow.transform.rotation = goalRoad.transform.rotation;
            if (tsign < 0f) goal.arrow.transform.Rotate(0f, 180f, 0f);
            goal.update = false;
            goal.road = goalRoad;
        }
    }

    //--------------------------------------------------------------------------

    public void updateSoundSmoke(Camera mainCam)
    {
        AutoDeviceEffect sound = devs.sound;
        AutoDeviceEffect smoke = devs.smoke;

        float d = Vector3.Distance(gob.transform.position, mainCam.transform.position);
        float p = Mathf.Clamp(d - sound.range.x, 0f, sound.range.y) / sound.range.y;
        sound.level = 1f - p;
        smoke.isOn = d < smoke.range.y;

        int s = (sound.level > 0f && !sound.isOn ? 1 : 0) + (sound.level <= 0f && sound.isOn ? -1 : 0);
        if (s != 0)
        {
            sound.isOn = s > 0 ? true : false;
            AutoEngine ae = getAutoEngine();
            ae.setSounds(sound.isOn);
        }
    }

    /// <summary>
    /// Picks the engine from the controller that matches type, and returns null for any other type.
    /// </summary>
    AutoEngine getAutoEngine()
    {
        if (type == AutoType.Mini) return mc.engine;
        if (type == AutoType.Van) return vc.engine;
        if (type == AutoType.Bus) return bc.engine;
        return null;
    }

    /// <summary>
    /// Looks 5 units ahead and finds the map quad there. For probe points 1.25 to the left, centre
    /// and right, it keeps the nearest road in that quad, and one road may fill several slots. Only
    /// slots 0 and 2 are reset first, so slot 1 keeps its previous road when the quad lists none.
    /// With no quad found, every slot keeps its old value.
    /// </summary>
    void findRoadsAhead()
    {
        Transform tra = gob.transform;
        Vector3 posAhead = tra.position + tra.forward * 5.0f;
        MapQuad quadAhead = roadMap.findQuadAt(posAhead);
        if (quadAhead != null)
        {
            Vector3 posLeft = posAhead - tra.right * 1.25f;
            Vector3 posMiddle = posAhead;
            Vector3 posRight = posAhead + tra.right * 1.25f;
            Vector3 mindist = Vector3.zero;
            Vector3 mindistmax = new Vector3(1000f,1000f,1000f);
            goal.roads[0] = null; goal.roads[2] = null;
            for (int i = 0; i < quadAhead.roads.Count; i++)
            {
                GameObject road = (GameObject)quadAhead.roads[i];
                mindist.x = Vector3.Distance(posLeft, road.transform.position);
                mindist.y = Vector3.Distance(posMiddle, road.transform.position);
                mindist.z = Vector3.Distance(posRight, road.transform.position);
                if (mindist.x < mindistmax.x) { mindistmax.x = mindist.x; goal.roads[0] = road; }
                if (mindist.y < mindistmax.y) { mindistmax.y = mindist.y; goal.roads[1] = road; }
                if (mindist.z < mindistmax.z) { mindistmax.z = mindist.z; goal.roads[2] = road; }
            }
        }
    }

    void rescueMe()
    {
        RaycastHit hitinfo;
        Transform tr = gob.transform;
        // Casts down from height 500 over 1000 units on the structure layers but the cars', then
        // levels the car's heading and drops it onto the first surface hit below.
        Ray ray = new Ray(new Vector3(tr.position.x, 500f, tr.position.z), Vector3.down);
        bool hit = Physics.Raycast(ray, out hitinfo, 1000f, LayerMasks.iStructureNotCar);
        if (hit)
        {
            Vector3 look = new Vector3(tr.forward.x, 0f, tr.forward.z).normalized;
            gob.transform.LookAt(tr.position + look);
            gob.transform.position = hitinfo.point;
        }
    }
}

/// <summary>
/// Goal state: the arrow marker, the road currently aimed at, and the three candidate roads filled
/// by findRoadsAhead.
/// </summary>
[Serializable]
public class AutoGoal
{
    public GameObject arrow;
    public GameObject road;
    public GameObject[] roads = new GameObject[3];
    [HideInInspector]
    public bool update = true;
}

/// <summary>
/// Drift accumulator: sum and count cover the current half-second window, now is the latest sample,
/// and avg0 and avg1 are the previous and current window means.
/// </summary>
[Serializable]
public class AutoGoalDrift
{
    public float time;
    public float now;
    public float sum;
    public float count;
    public float avg0;
    public float avg1;
}

/// <summary>
/// x is the front probe and y the rear probe; each holds 1 on a hit and 0 otherwise.
/// </summary>
[Serializable]
public class AutoContacts
{
    public Vector2 wheel;
    public Vector2 bumper;
}

/// <summary>
/// The scale and shift last applied by tweakCenterOfMass, plus the before and after centre of mass
/// as text.
/// </summary>
[Serializable]
public class AutoCenterMass
{
    public Vector3 shift;
    public Vector3 scale;
    public string myOld;
    public string myNew;
}

/// <summary>
/// turn holds wheels that are steered to an angle, roll holds wheels spun by distance travelled.
/// </summary>
[Serializable]
public class AutoWheels
{
    public GameObject[] turn;
    public GameObject[] roll;
}

/// <summary>
/// speedAim set to PositiveInfinity means no target; agile marks that input drove this motion this
/// frame, which skips decay in dampMotion.
/// </summary>
[Serializable]
public class AutoMotion
{
    public float speed;
    public Vector2 limit;
    public bool agile;
    public float speedAim;
}

/// <summary>
/// Forward offsets of the front (x) and rear (y) probe points used by the contact raycasts; prev is
/// the position at the end of the last move.
/// </summary>
[Serializable]
public class AutoPositions
{
    public Vector2 wheel;
    public Vector2 bumper;
    [HideInInspector]
    public Vector3 prev = Vector3.zero;
}

/// <summary>
/// favored picks which candidate road updateGoalRoads prefers; canChange allows adaptDriving to
/// pick a new one at random.
/// </summary>
[Serializable]
public class AutoDirection
{
    public bool canChange;
    public AutoDirections favored;
    public string favoredIfo;
}

/// <summary>
/// quality and curving are set by qualifyDriving; calmSince counts seconds of steady driving, in
/// 0.5 s steps.
/// </summary>
[Serializable]
public class AutoDriving
{
    public AutoDriveQuality quality;
    public float calmSince;
    public Vector2 curving;
}

[Serializable]
public class AutoShadows
{
    public AutoShadow s1 = new AutoShadow();
    public AutoShadow s2 = new AutoShadow();
}

/// <summary>
/// pos.z is the forward offset of this shadow's ground probe; grndHit, grndPoint and grndNormal
/// hold the last probe result.
/// </summary>
[Serializable]
public class AutoShadow
{
    public GameObject gob;
    public SpriteRenderer render;
    public bool enabled;
    public Vector3 pos;
    public bool grndHit;
    public Vector3 grndPoint;
    public Vector3 grndNormal;

    /// <summary>
    /// With a null object, render stays unset and every later updateSprite logs an error and
    /// returns.
    /// </summary>
    public void initSprite(GameObject gobject, bool use)
    {
        gob = gobject;
        if (gob != null) 
        { 
            render = gob.GetComponent<SpriteRenderer>(); 
            render.enabled = use; 
            enabled = use; 
        }
    }

    public void updateSprite(GameObject autoGob)
    {
        if (render == null) { Debug.LogError("AutoShadow.updateSprite() render was NULL !"); return; }
        // The sprite is shown only when enabled and the probe hit ground.
        render.enabled = enabled & grndHit;
        if (render.enabled)
        {
            // Lifted 0.01 along the normal so the sprite sits just above the surface. It faces
            // along the normal, with its up axis toward the car's heading.
            gob.transform.position = grndPoint + grndNormal * 0.01f;
            gob.transform.rotation = Quaternion.LookRotation(grndNormal, autoGob.transform.forward);
        }
    }
}
