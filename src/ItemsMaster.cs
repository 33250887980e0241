/*
 * Static shared list of item controllers, empty until something adds to it.
 */
using UnityEngine;

public class ItemsMaster {
	public static System.Collections.Generic.List<ItemController> icons = new System.Collections.Generic.List<ItemController>();
}
