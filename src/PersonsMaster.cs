/*
 * Static registry of persons. init scans the direct children of the Residents object, initialises
 * each child that carries a PersonController, and adds it to pcons; pcon holds the selected
 * person.
 */
using UnityEngine;
using System.Collections.Generic;

public class PersonsMaster {
	public static List<PersonController> pcons = new List <PersonController>();

	private static PersonController pcon;

	public static void  init () 
	{
		initPersons ();
	}

	public static PersonController getCurrentPerson ()
	{
		return pcon;
	}

	public static void setCurrentPerson (PersonController pc)
	{
		pcon = pc;
	}

	// Personen Checken: Instanziieren für Gespraeche und Inventory 
	private static void initPersons ()
	{
		Transform parentRoot = ObjectLoader.findTransform ("Residents");

		foreach (Transform child in parentRoot)
		{
			PersonController pc = child.GetComponent<PersonController>();

			// check: ist eine Person ?
			if (pc != null)
			{
				pc.init ();
				pcons.Add (pc);
			}
		}
	}
}
