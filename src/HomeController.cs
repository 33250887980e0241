/*
 * Per-home component whose cost strings from the inspector feed a protection property and a
 * maintenance property. init must run first: it creates both properties and parses four cost lines
 * for each. startup then clamps the stored level and percent, applies them, and writes the clamped
 * values back through ref.
 */
using UnityEngine;

public class HomeController : ObjectController {
	public ObjectInfo oi;
	public PersonController[] persons;
	public int protectLevel;
	public int maintainPercent;
	public string[] protectCosts;
	public string[] maintainCosts;
	public HomeProtection protect;
	public HomeMaintenance maintain;
	public float sizeFactor;
	public float totalValue;
	public string titleText;
	public AboutInfo aboutInfo;
	public Sprite homeSprite;

	public void init(){
		protect = new HomeProtection(this);
		maintain = new HomeMaintenance(this);
		protect.copyCosts(protectCosts);
		maintain.copyCosts(maintainCosts);
	}

	public void startup(){
		protect.setLevel(ref protectLevel);
		maintain.setPercent(ref maintainPercent);
	}

	public float getLevelLeapCosts(PanelType type){
		float cost=0.0f;
		if(type==PanelType.Protect)	cost = protect.getLevelLeapCosts();
		if(type==PanelType.Maintain)cost = maintain.getLevelLeapCosts();
		return cost;
	}
}
