/*
 * A serializable pair of vectors, a shift and a scale.
 */
using UnityEngine;
using System;


[Serializable]
public class AutosCenterOfMass
{
	public Vector3 shift;
	public Vector3 scale;
}
