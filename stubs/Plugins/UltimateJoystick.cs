// Stand-in for the UltimateJoystick plug-in: a joystick that keeps its place on the screen.
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
	/// <summary>Where the joystick sits, as shares of the screen's width and height.</summary>
	public Vector2 screenShare = new Vector2(0.15f, 0.25f);

	/// <summary>Places the joystick for the current screen size.</summary>
	public void UpdatePositioning()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Screen.width * screenShare.x, Screen.height * screenShare.y, p.z);
	}
}
