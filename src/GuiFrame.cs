/*
 * A frame counter, a timer and the fps text target, used by updateFpsText.
 */
using UnityEngine;
using System;

[Serializable]
public class GuiFrame
{
	public TextMesh fpsValue;
	public int count;
	public float time;
	public float delta;
}
