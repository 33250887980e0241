/*
 * Holds one guy's bus-trip state: the boarding and exit stops, a phase timestamp checked by
 * phaseSince, and proximity flags refreshed from the guy's router.
 */
using UnityEngine;

[System.Serializable]
public struct GuyBusTrip
{
	public bool 			onBusDoorSill;
	public bool 			inBusStopRange;
	public BusStopController bstop1;
	public BusStopController bstop2;

	public float timestamp;
	private GuyController gc;

	public void init (GuyController gc)
	{
		this.gc = gc;
	}

	public void phaseStart()
	{
		this.timestamp = Time.time;
	}

	public bool phaseSince (float seconds)
	{
		return (Time.time > timestamp + seconds);
	}

	public void clearFlags ()
	{
		onBusDoorSill = false;
		inBusStopRange = false;
	}
		
	public void updateFlags ()
	{
		if (gc.router.find.bstop != null)
		{
			float dist = Vector3.Distance (gc.router.find.bstop.transform.position, gc.gameObject.transform.position);
			this.inBusStopRange = (dist < 2f);
		}
	}

	public bool busArrivedS1()
	{
		return (bstop1 != null) ? bstop1.busArrived : false;
	}

	public bool busArrivedS2()
	{
		int stopID1 = (bstop1 == null) ? -1 : bstop1.id;
		int stopID2 = (bstop2 == null) ? -1 : bstop2.id;
		// This counts only an arrival at a stop other than the boarding one, and a null stop
		// compares as id -1.
		return (bstop2 != null) ? (bstop2.busArrived & (stopID1 != stopID2)) : false;
	}
}
