/*
 * Component holding an item's name, description lines and sprite; init is empty.
 */
using UnityEngine;

public class ItemController : ObjectController {
	public string itemName;
	public string[] itemDescription;
	public Sprite itemSprite;

	public void init(){
	}
}
