/*
 * Static helpers that look up scene objects by name or path, list a transform's direct children in
 * hierarchy order, and wrap game objects in panel sprites or liners.
 */
using UnityEngine;

public class ObjectLoader
{
	public ObjectLoader(){}
	public static Transform findTransform( string goName )
	{
		// GameObject.Find only matches active objects; null is returned when none matches.
		GameObject gob = GameObject.Find( goName );
		return( gob != null ? gob.transform : null );
	}
	public static GameObject loadGameObject( Transform root, string gobName )
	{
		// The name may be a slash-separated path relative to root.
		Transform gob = root.Find( gobName );
		return( gob == null ? null : gob.gameObject );
	}
	public static GameObject[] loadGameObjects( Transform root, string gobName )
	{
		Transform gob = root.Find( gobName );
		GameObject[] gobs = new GameObject[ gob.childCount ];
		
		for( int i = 0; i < gob.childCount; i++ )
		{
			gobs[ i ] = gob.GetChild( i ).gameObject;
		}
		return gobs;
	}
	public static GameObject[] loadGameObjects( Transform root )
	{
		GameObject[] gobs = new GameObject[ root.childCount ];
		
		for( int i = 0; i < root.childCount; i++ )
		{
			gobs[ i ] = root.GetChild( i ).gameObject;
		}
		return gobs;
	}
	public static PanelSprite[] loadSprites( GameObject[] gos )
	{
		PanelSprite[] ps = new PanelSprite[ gos.Length ];
		
		for( int i = 0; i < gos.Length; i++ )
		{
			ps[ i ] = new PanelSprite( gos[ i ] ); 
		}
		return ps;
	}
	public static PanelLiner[] loadLiners( GameObject[] gos )
	{
		PanelLiner[] ps = new PanelLiner[ gos.Length ];
		
		for( int i = 0; i < gos.Length; i++ )
		{
			// Each liner receives its index in the input array; loadLiner passes 0.
			ps[ i ] = new PanelLiner( gos[ i ], i );
		}   
		return ps;
	}
	public static PanelLiner loadLiner( GameObject go )
	{
		return new PanelLiner( go, 0 );
	}
}
