/*
 * Tracks which scene object the player has selected, using double taps. init caches the
 * GuiController, the double-click period and two fallback ObjectInfo objects, and starts with the
 * car selected. selectHitCast raycasts from a screen point. A second tap on the same object before
 * the timer expires selects that object, while a quick second tap on empty space selects the car.
 * selectObject stores the choice and sets the icon sprite for its type.
 */
using UnityEngine;

public class ObjectMaster {
	public static ObjectInfo oi;
	private static int oiid=0;
	private static ObjectInfo oiNo;
	private static ObjectInfo oiCar;
	private static GuiController gc;
	private static ActionTimer dbclk = new ActionTimer();

	public static void init(GuiController gcon, float dclickTime){
		gc = gcon;
		dbclk.period = dclickTime;
		oiNo = GameObject.Find("Game/ObjectNone").GetComponent<ObjectInfo>();
		oiCar = GameObject.Find("Game/ObjectCar").GetComponent<ObjectInfo>();
		oi = oiCar;
		oiid = 0;
	}
	
	public static void selectHitCast(Vector3 spos){
		RaycastHit hit;
		bool anytouch;
		// The ray has a range of 40 and uses the mask that includes triggers; hit is only
		// meaningful when anytouch is true.
		anytouch=Physics.Raycast(gc.mainCamera.ScreenPointToRay(spos), out hit, 40, LayerMasks.iStructureTrigger);
		Collider coll3d = hit.collider;
		if(anytouch){
			ObjectInfo oi = coll3d.gameObject.GetComponentInParent<ObjectInfo>();
			// A collider with no ObjectInfo in its parents counts as the car.
			if(oi==null)oi=oiCar;
			if(!dbclk.timeout()){			//test for double click
				showDebugMessage(1);	//"ObjectMaster.selectHit() doubleClick on something registered..."
				if(oiid==oi.gameObject.GetInstanceID()){
					showDebugMessage(2);//"ObjectMaster.selectHit() doubleClick on the same object registered!"
					selectObject(gc.iconObjectSym,oi);
				}
			}
			// The timer resets on every tap, so each tap opens a new double-click window.
			dbclk.reset();
			oiid=oi.gameObject.GetInstanceID();
		} else {
			if(!dbclk.timeout()){			//test for real double click
				showDebugMessage(3);	//"ObjectMaster.selectHit() doubleClick on nothing registered!"
				selectObject(gc.iconObjectSym,oiCar);
			}
			dbclk.reset();
		}
	}
	
	private static void showDebugMessage(int m){
		if(m==1)Debug.Log("ObjectMaster.selectHitCast() doubleClick on something registered...");
		if(m==2)Debug.Log("ObjectMaster.selectHitCast() doubleClick on the same object registered!");
		if(m==3)Debug.Log("ObjectMaster.selectHitCast() doubleClick on nothing registered!");
	}
	
	private static void selectObject(SpriteRenderer sr, ObjectInfo oi){
		ObjectType type = oi.type;
		ObjectMaster.oi=oi;
		// The car sprite is the default for any type not listed below.
		sr.sprite		= gc.sprites.spriteCar;
		if(type==ObjectType.Car)		sr.sprite		= gc.sprites.spriteCar;
		if(type==ObjectType.Home)		sr.sprite		= gc.sprites.spriteHome;
		if(type==ObjectType.LeafTree)	sr.sprite		= gc.sprites.spriteTree;
		if(type==ObjectType.BusStop)	sr.sprite		= gc.sprites.spriteBstop;
		if(type==ObjectType.GasStation)	sr.sprite		= gc.sprites.spriteGstat;
		if(type==ObjectType.School)		sr.sprite		= gc.sprites.spriteSchool;
	}
}
