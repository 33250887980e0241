/*
 * Helpers for setting up people: both Load overloads pass their argument through and log an error
 * when it is null, while newPointer creates an inactive empty child.
 */
using UnityEngine;

public class PeopleCon
{
	public static GuyController Load (GuyController gc)
	{
		if (gc == null)	Debug.LogError ("PeopleController: Guy has no GuyController !");
		return gc;
	}

	public static GameObject Load (GameObject pointer)
	{
		if (pointer == null) Debug.LogError ("PeopleController: Guy has no GuyGoal(Pointer) !");
		return pointer;
	}

    public static GameObject newPointer (int index, Transform parent)
    {
        GameObject pgob = new GameObject();

        // The name is one-based with two digits, so index 0 gives Ptr01 and index 11 gives Ptr12.
        pgob.name = "Ptr"+(index+1).ToString("00");
        pgob.transform.parent = parent;
        pgob.SetActive (false);

        return pgob;
    }
}
