/*
 * Measures a period on Unity's game clock; set or reset starts it, timeout reports expiry.
 */
using UnityEngine;

public class ActionTimer
{
	public float time;
	public float period;
	
	public ActionTimer(){}
	public void set( float period ){
		
		this.period = period;
		this.time = Time.time;
	}
	public void reset(){
		
		this.time = Time.time;
	}
	public bool timeout(){
		
		return( Time.time >= time + period );
	}
}
