/*
 * Extension methods that set a layer or tag on a GameObject and, by recursion, on every descendant
 * in its transform hierarchy.
 */
using UnityEngine;

public static class GameObjectExtensions {
	
	public static void SetLayerRecursively(this GameObject obj, int layer)
	{
		obj.layer = layer;
		
		foreach (Transform child in obj.transform)
		{
			child.gameObject.SetLayerRecursively(layer);
		}
	}

	public static void SetTagRecursively(this GameObject obj, string tag)
	{
		obj.tag = tag;
		
		foreach (Transform child in obj.transform)
		{
			child.gameObject.SetTagRecursively(tag);
		}
	}
}
