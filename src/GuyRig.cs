/*
 * Drives a ten-joint walking animation. load finds the limb objects by child path. animSet
 * advances a shared phase by the given step and derives each limb's swing angle from a sine of
 * that phase. animUpdate applies those angles, scaled by an amplitude, as local X rotations. load
 * must run before the other two.
 */
using UnityEngine;

[System.Serializable]
public class GuyRig 
{
	public GuyNode[] node;
	private int neck0 = 0, head0 = 1, arm1 = 2, arm11 = 3, arm2 = 4, arm22 = 5, leg1 = 6, leg11 = 7, leg2 = 8, leg22 = 9;
	public float animAngle;

	public void load (GameObject gob)
	{
		node = new GuyNode[10];
		node [neck0].gob = gob.transform.Find ("Neck0").gameObject;
		node [head0].gob = gob.transform.Find ("Neck0/Head0").gameObject;
		node [arm1].gob = gob.transform.Find ("Arm1").gameObject;
		node [arm11].gob = gob.transform.Find ("Arm1/Arm11").gameObject;
		node [arm2].gob = gob.transform.Find ("Arm2").gameObject;
		node [arm22].gob = gob.transform.Find ("Arm2/Arm22").gameObject;
		node [leg1].gob = gob.transform.Find ("Leg1").gameObject;
		node [leg11].gob = gob.transform.Find ("Leg1/Leg11").gameObject;
		node [leg2].gob = gob.transform.Find ("Leg2").gameObject;
		node [leg22].gob = gob.transform.Find ("Leg2/Leg22").gameObject;
	}

	public void animSet (float speed)
	{
		float pi = Mathf.PI;
		float pi2 = Mathf.PI / 2f;
		float angle = animAngle + speed;

		// Left and right limbs are offset by pi, so they swing half a cycle apart; animSet sets no
		// angle for the neck or head.
		node [arm1].ax = 35f * Mathf.Sin (angle + pi) - 12f;
		node [arm11].ax = 35f * Mathf.Sin (angle - pi * 0.375f) + 40f;
		node [arm2].ax = 35f * Mathf.Sin (angle) - 12f;
		node [arm22].ax = 35f * Mathf.Sin (angle - pi * 1.375f) + 40f;

		node [leg1].ax = 45f * Mathf.Sin (angle);	
		node [leg11].ax = 40f * Mathf.Sin (angle - pi2) - 40f;
		node [leg2].ax = 45f * Mathf.Sin (angle + pi);	
		node [leg22].ax = 40f * Mathf.Sin (angle + pi2) - 40f;

		animAngle = angle;
	}

	public void animUpdate (float amp)
	{
		for (int i = 0; i < node.Length; i++)
		{
			node [i].gob.transform.localEulerAngles = new Vector3 (-node [i].ax * amp, 0f, 0f);
		}
	}

}
