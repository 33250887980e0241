/*
 * Person data in a scene; init builds the display title from both name parts and creates a fresh
 * chat book that ChatMaster fills.
 */
using UnityEngine;

public class PersonController : ObjectController {

	// PERSON
	public string name1;
	public string name2;
	public PersonSpecies species;
	public PersonGender gender;
	public string titleText;
	public AboutInfo aboutInfo;

	public ChatBook book;
	public Sprite faceSprite;
	public Sprite headSprite;
	public ActorInventory inventory;

	public void init ()
	{
		titleText = name1 + " " + name2;
		book = new ChatBook ();
		ChatMaster.createBookFor (this);
	}
}
