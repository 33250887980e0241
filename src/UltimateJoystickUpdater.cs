/*
 * Calls UpdatePositioning on each active UltimateJoystick whenever this UI element's rect size
 * changes, except the first change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

	public class UltimateJoystickUpdater : UIBehaviour
	{
		private UltimateJoystick[] allJoysticks;
		private bool initialFrame = false;

		protected override void OnRectTransformDimensionsChange ()
		{
			if(!initialFrame){
				initialFrame = true;
				return;
			}

			// The search is redone on every change, so joysticks added later are included.
			allJoysticks = FindObjectsOfType(typeof(UltimateJoystick)) as UltimateJoystick[];

			foreach(UltimateJoystick joyStick in allJoysticks){
				joyStick.UpdatePositioning();
			}
		}
	}
