/*
 * Movement state for one guy. After init, foreSpeed.z is the top speed, turnSpeed's y and z are
 * the turn bounds, and each x holds the current value.
 */
using UnityEngine;

[System.Serializable]
public class GuyMove 
{
	public bool hits;
	public GuyMoveState state = GuyMoveState.Resting;
	public float stateAmp;
	public Vector3 foreSpeed = Vector3.zero;
	public Vector3 turnSpeed = Vector3.zero;
	[HideInInspector] public Vector3 positionLst = Vector3.zero;

	public void init ()
	{
		this.foreSpeed = new Vector3 (0f, 0f, 2f);
		this.turnSpeed = new Vector3 (0f, -150f, 150f);
		setState (GuyMoveState.Resting);
	}

	public void setState (GuyMoveState gms)
	{
		this.state = gms;
	}
}
