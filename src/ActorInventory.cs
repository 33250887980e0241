/*
 * Serializable container pairing an actor's item and mission controller arrays.
 */
using UnityEngine;

[System.Serializable]
public class ActorInventory
{
	public ItemController[] items;
	public MissionController[] missions;
	public void init(){
	}
}
