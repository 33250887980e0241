/*
 * Tracks which vehicles are inside a station's trigger volume. Enter and exit events are counted,
 * a trigger count is kept per vehicle id, and tank.connected is set while a vehicle is listed.
 * reset must run first because it creates both dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;


public class GasStationController : MonoBehaviour
{
	public int id;
	public int enterCount;
	public int exitCount;

	public Dictionary<int,AutoController> autos;
	private Dictionary<int,int> triggersInside;
	public AutoController[] autoArray;


	public void reset( int index )
	{
		id = index;
		autos = new Dictionary<int, AutoController>();
		triggersInside = new Dictionary<int, int>();
	}
	
	
	private void OnTriggerEnter( Collider other )
	{
		enterCount++;
		updateList( other.gameObject, 1 );
	}
	
	private void OnTriggerExit( Collider other )
	{
		exitCount++;
		updateList( other.gameObject, 2 );
	}
	
	private void updateList( GameObject go, int enterExit )
	{
		var ast = go.GetComponent<AutoTrigger>();
		if( ast != null )
		{
			AutoController ac = ast.ac;
			// A vehicle with several trigger colliders stays listed until the last one leaves.
			int inside;
			triggersInside.TryGetValue( ac.id, out inside );
			// Entering with two colliders and then leaving with one leaves the count at 1, so the
			// vehicle stays. autoArray is rebuilt on every event, even for colliders without an
			// AutoTrigger.
			inside += enterExit == 1 ? 1 : -1;
			triggersInside[ac.id] = inside;
			if( enterExit == 1 )
			{
				ac.tank.connected = true;
				autos[ac.id] = ac;
			}
			if( enterExit == 2 && inside < 1 )
			{
				ac.tank.connected = false;
				autos.Remove( ac.id );			
			}
		}
		autoArray = new AutoController[autos.Values.Count];
		autos.Values.CopyTo( autoArray, 0 );
	}

}
