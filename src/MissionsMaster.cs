/*
 * Static shared list of mission controllers, stored in a field named icons.
 */
using UnityEngine;

public class MissionsMaster {
	public static System.Collections.Generic.List<MissionController> icons = new System.Collections.Generic.List<MissionController>();
}
