/*
 * Gives static access to the CarsController on the "Game" object; init must find it before
 * getCurrentAuto is called.
 */
using UnityEngine;

public class CarsMaster
{
	public static CarsController ccon;

	public static AutoController getCurrentAuto(){
		return ccon.selected.auto.ac;
	}

	public static void init(){
		ccon = GameObject.Find("Game").GetComponent<CarsController>();
		if(ccon==null)Debug.LogError("CarsMaster.init() CarsController not found");
	}
}
