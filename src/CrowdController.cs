/*
 * Runs a crowd of guys tied to the scene's bus. start() wraps each child of Crowd/Guys through
 * PeopleCon, gives it a goal pointer built from its index and Crowd/Goals, starts it and begins
 * its BusTrip story. updateFrame() then refreshes the bus flags in trip before updating every guy.
 * trip.init must run before updateFlags, because the flags read the bus through the stored
 * SceneController.
 */
using UnityEngine;
using System;


public class CrowdController : MonoBehaviour {
    public SceneController sc;

    public GuyController[] guys;
    public GuysBusTrip trip = new GuysBusTrip();


    public void start() {
        setupGuys();
        trip.init(sc);
    }


    public void updateFrame() {
        // The flags are refreshed before the loop, so every guy updated this frame runs after this
        // frame's bus state has been read.
        trip.updateFlags();
        foreach (GuyController gc in guys) {
            gc.updateFrame();
        }
    }

    private void setupGuys() {
        Transform tCrowd = GameObject.Find("Crowd/Guys").transform;
        Transform tGoals = GameObject.Find("Crowd/Goals").transform;
        guys = new GuyController[tCrowd.childCount];
        for (int i = 0; i < tCrowd.childCount; i++) {
            GuyController guy = PeopleCon.Load(tCrowd.GetChild(i).gameObject.GetComponent<GuyController>());
            guys[i] = guy;
            guys[i].router.goal.pointer = PeopleCon.newPointer(i, tGoals);
            guys[i].start(sc, this);
            guys[i].startStory(GuyStory.BusTrip);
        }
    }
}


[System.Serializable]
public struct GuysBusTrip {
    public bool busHasStopped, busDoorsOpen, busDoorsFree;
    private SceneController sc;

    public void init(SceneController sc) {
        this.sc = sc;
    }

    public bool busLeaveFlow() {
        return sc.theBus.people.leaveFlow();
    }

    public void updateFlags() {
        // The bus counts as stopped only when forward speed is below 0.1 and turn speed below 1.
        // The non-short-circuit & evaluates both sides.
        busHasStopped = Mathf.Abs(sc.theBus.ac.fore.speed) < 0.1f
                            & Mathf.Abs(sc.theBus.ac.turn.speed) < 1f;
        busDoorsOpen = sc.theBus.doors.state == BusDoorsState.Open;
        busDoorsFree = sc.theBus.doorTrigger.doorsFree;
    }
}
