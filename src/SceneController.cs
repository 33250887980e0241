/*
 * Collects stop light, bus stop and gas station controllers from the children of three named scene
 * objects, and drives the stop lights every frame. SceneRouter lets an object choose a nearby bus
 * stop as its goal. It holds a SceneGoal, which is the current target with its offset and reached
 * flag, and a SceneGoalFind, which runs an incremental nearest-stop search. findNextGoal checks
 * one bus stop per call, and updateFoundGoal copies the best stop found so far into the goal. init
 * needs a SceneController whose start has already filled busStops.
 */
using UnityEngine;

#region Scene Object Router

public class SceneController : MonoBehaviour
{
    #region Public Class Referencing

    public StopLightController [] stopLights;
    public BusStopController [] busStops;
    public GasStationController [] gasStations;

    // Lets add a Bus
    public BusController theBus;

    // Lets add a School
    public SchoolController theSchool;

    #endregion

    #region Initialize Config

    public void start()
    {
        loadGobComponents();
    }

    #endregion

    #region Frame Control

    public void updateFrame()
    {
        // only StopLights animate currently

        foreach (StopLightController lc in stopLights)
        {
            lc.updateFrame();
        }
    }

    #endregion

    #region Intern Load Components

    /// <summary>
    /// Each array is sized by its parent's child count, and each child's index is passed on as its
    /// id. A child without the expected component leaves a null entry, and the call right after it
    /// then throws.
    /// </summary>
    void loadGobComponents()
    {
        Transform gobs_lights = GameObject.Find("StopLights").transform;
        Transform gobs_stops = GameObject.Find("BusStops").transform;
        Transform gobs_gases = GameObject.Find("GasStations").transform;

        this.stopLights = new StopLightController[gobs_lights.childCount];
        this.busStops = new BusStopController[gobs_stops.childCount];
        this.gasStations = new GasStationController[gobs_gases.childCount];

        // Collect StopLight Scripts

        for (int i = 0; i < gobs_lights.childCount; i++)
        {
            this.stopLights[i] = gobs_lights.GetChild(i).gameObject.GetComponent<StopLightController>();
            this.stopLights[i].start(i);
        }

        // Collect BusStop Scripts

        for (int i = 0; i < gobs_stops.childCount; i++)
        {
            this.busStops[i] = gobs_stops.GetChild(i).gameObject.GetComponent<BusStopController>();
            this.busStops[i].reset(i); // "start" Function can be called when object checks the bus goal
        }

        for (int i = 0; i < gobs_gases.childCount; i++)
        {
            this.gasStations[i] = gobs_gases.GetChild(i).gameObject.GetComponent<GasStationController>();
            this.gasStations[i].reset(i); // "start" Function can be called when object checks the bus goal
        }
    }

    #endregion
}

[System.Serializable]
public class SceneRouter
{
    #region Public Class Storage
    
    public SceneGoal goal = new SceneGoal();

    public SceneGoalFind find = new SceneGoalFind();

    #endregion

    #region Private Class Storage

    SceneController sc;

    #endregion

    #region Extern Initialize Config

    public void init(SceneController sc, GameObject me)
    {
        this.sc = sc;
        this.goal.init(me);
        this.find.init(me);
    }

    #endregion

    #region External Goal Management API

    /// <summary>
    /// The offset points from go toward me and has length distance; for example, go at the origin,
    /// me at (3,0,4) and distance 2 give (1.2,0,1.6). The goal is stored as BusDoor whatever type
    /// is passed.
    /// </summary>
    public void setGoal(GameObject go, SceneGoalType type, float distance)
    {
        // Calculate offset pos from gobs middle point to door

        Vector3 dir = (this.goal.me.transform.position - go.transform.position).normalized * distance;

        // Set Goal
        goal.reset(go, SceneGoalType.BusDoor, dir);
    }

    /// <summary>
    /// Examines just one bus stop per call, so a full scan of n stops takes n calls.
    /// </summary>
    public void findNextGoal(SceneGoalType type)
    {
        if (sc.busStops.Length > 0)
        {
            int fromi = this.find.index;

            float distance = Vector3.Distance
                (this.find.me.transform.position, sc.busStops[fromi].gameObject.transform.position);

            // rmin is recomputed from the chosen stop's current distance, so a moving object
            // compares against where that stop is now. Example: with rmax 10 and the chosen stop 8
            // away, a stop 6 away replaces it, but one 12 away never can.
            this.find.rmin = this.find.getRmin();

            if (distance < this.find.rmin & distance <= this.find.rmax)
            {
                this.find.rmin = distance;
                this.find.bstop = sc.busStops[fromi].gameObject;
            }

            // The index wraps around; with 5 stops, index 4 moves to 0.
            this.find.index = (fromi + 1) % sc.busStops.Length;
        }
    }

    public void updateFoundGoal(SceneGoalType type)
    {
        // Nothing happens until the search has found a stop within rmax.
        if (this.find.bstop != null)
        {
            // update resets only when the stop differs from the current goal, so reached and
            // distanz survive repeated calls with the same stop.
            this.goal.update(this.find.bstop, SceneGoalType.BusStop);
            this.goal.bstop = this.find.bstop.GetComponent<BusStopController>();
        }
    }

    #endregion
}

[System.Serializable]
public class SceneGoal
{
    #region Public Class Storage

    public GameObject me;

    public GameObject pointer;

    public GameObject go;
    public Vector3 offset;
    public float distanz;
    public bool reached;

    public SceneGoalType type;

    public BusStopController bstop;

    #endregion

    #region Initialize Config

    public void init(GameObject me)
    {
        this.me = me;
        this.bstop = null;
        reset(me, SceneGoalType.Me, Vector3.zero);
    }

    #endregion

    #region External Goal Management API

    public void reset(GameObject gob, SceneGoalType type, Vector3 offset)
    {
        // A null target falls back to the object itself. distanz restarts at infinity and reached
        // at false.
        this.go = gob != null ? gob : this.me;
        this.offset = offset;
        this.distanz = float.PositiveInfinity;
        this.reached = false;
        this.type = type;
    }

    public void update(GameObject gob, SceneGoalType gtype)
    {
        // Passing the current target again leaves the goal untouched.
        if (!Object.Equals(gob, this.go)) { reset(gob, gtype, Vector3.zero); }
    }

    #endregion
}

[System.Serializable]
public class SceneGoalFind
{
    #region Public Class Storage
    
    [HideInInspector]
    public int index;
    
    public GameObject me;
    
    public GameObject bstop;
    public float rmin;
    public float rmax;

    #endregion

    #region Extern Initialize Config

    public void init(GameObject me)
    {
        this.me = me;
        this.bstop = null;
        this.rmin = float.PositiveInfinity;
        // A bus stop is only accepted within 10 world units.
        this.rmax = 10f;
    }

    #endregion

    #region External Search API

    public float getRmin()
    {
        // Infinity when no stop has been chosen yet, so any stop within rmax wins the first
        // comparison.
        return this.bstop == null ? float.PositiveInfinity
             : Vector3.Distance (this.me.transform.position
                              , this.bstop.transform.position);
    }

    #endregion
}

#endregion
