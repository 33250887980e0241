/*
 * Shared constants for banner kinds, a press/hold/position input record, and a signed
 * steering-direction enum.
 */
using AOT;
using System;

public static class AutoBannerType
{

	public const int Nothing = 0;
	public const int ThreeLiner = 1;

}

public struct AutoActionItem
{

	public bool down;
	public bool hold;

	public UnityEngine.Vector3 spos;

}

[Serializable]
public enum AutoDirections
{

	Left = -1,
	Straight = 0,
	Right = 1

}
