/*
 * Component describing a mission with its texts, times, values, items and homes.
 */
using UnityEngine;

public class MissionController : ObjectController {
	public string missionName;
	public string[] missionDescription;
	public MissionTimes times;
	public MissionValues values;
	public ItemController[] items;
	public HomeController[] homes;

	public void init(){
	}
}
