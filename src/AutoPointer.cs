/*
 * Holds the settings and state for a pointer: two AutoPointerItem sets of objects and scales,
 * range, scale, aim speed, a state value and an appear timer. init stores range and scale, resets
 * state to Init and passes appearTime to the timer.
 */
using UnityEngine;
using System;

public enum AutoPointerState { Init, Show, Hide, Hold, Off, Start, Stay, End };

[Serializable]
public class AutoPointerItem
{
	public GameObject g0;
	public GameObject g1;       // arrow prefab
	public GameObject g2;       // glow decal
	public Vector3 s0;
	public Vector3 s1;          // final arrow scale
	public Vector3 s2;          // final glow scale
}


[Serializable]
public class AutoPointer
{
	public bool hold;
	public ActionTimer appear = new ActionTimer();
	public AutoPointerItem joy;
	public AutoPointerItem car;
	public float range;
	public float scale;
	public float speedAim;
	public AutoPointerState state;

	public void init( float range1, float scale1, float appearTime )
	{
		range = range1;
		scale = scale1;
		state = AutoPointerState.Init;
		appear.set( appearTime );
	}

	public void setState( AutoPointerState s )
	{
		state = s;
	}
}
