/*
 * Models home upgrades. Protection has four levels, stepped one at a time. Maintenance is driven
 * by a percent from 0 to 125 that maps onto the same four levels. Each property keeps an applied
 * level and percent, plus a HomeSelect holding the tentative choice. Selecting moves only the
 * HomeSelect; applyLevel commits the choice and writes it back to the HomeController, and leap
 * costs compare the selected and applied values. HomesMaster keeps static text for each level and
 * a list of the HomeControllers found under "Homes".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

[System.Serializable]
public class AboutInfo
{
	public string[] lines;
}

[System.Serializable]
public class LevelInfo
{
	public float price;
	public float percent;
	public float pscale;	//Preis-Skalierung

}

[System.Serializable]
public class HomeProperty
{
	public int level;
	public int percent;
	public HomeSelect select;
	/// <summary>
	/// Four entries, indexed by level 0..3; the setters clamp levels to this range.
	/// </summary>
	public LevelInfo[] levelInfo;
	protected HomeController hc;

	public HomeProperty()
	{
		select = new HomeSelect(this);
		// Fixed at four levels; copyCosts and findLevel loop over this length.
		levelInfo = new LevelInfo[4];
		for (int p = 0; p < levelInfo.Length; p++) {
			levelInfo[p] = new LevelInfo();
		}
	}

	/// <summary>
	/// Each cost string needs three comma-separated numbers, in the order price, percent, pscale,
	/// parsed with the invariant culture so the decimal mark is a dot. For example, "50,25,1.0"
	/// gives price 50, percent 25 and pscale 1.0. Fewer than four strings or three fields throws an
	/// exception.
	/// </summary>
	public void copyCosts(string[] costs)
	{
		int p = 0;
		string[] line;
		for (p = 0; p < levelInfo.Length; p++) {
			line = costs[p].Split(new char[]{','});
			levelInfo[p].price = float.Parse(line[0], CultureInfo.InvariantCulture);
			levelInfo[p].percent = float.Parse(line[1], CultureInfo.InvariantCulture);
			levelInfo[p].pscale = float.Parse(line[2], CultureInfo.InvariantCulture);
		}
	}
	
	public float getLevelPercent(){
		return levelInfo[select.level].percent;
	}

	/// <summary>
	/// Commits the selected level; percent takes that level's table percent, truncated to an int,
	/// and HomeMaintenance then overwrites it with the selected percent.
	/// </summary>
	protected void acceptLevel(){
		this.level = select.level;
		this.percent = (int)(levelInfo[select.level].percent);
	}
}

[System.Serializable]
public class HomeProtection : HomeProperty
{
	public HomeProtection(HomeController hc){
		this.hc = hc;
	}

	public string getLevelName(){
		// The name is the Protections enum member whose value equals the selected level.
		return ((Protections)(select.level)).ToString();
	}

	public Protections getLevelEnum(){
		return (Protections)(select.level);
	}

	/// <summary>
	/// Sets both the applied and the selected level, so a freshly started home has no pending
	/// change and a leap cost of zero.
	/// </summary>
	public void setLevel(ref int l){
		// Clamped to the levels 0..3 that levelInfo holds.
		l = Mathf.Clamp(l,0,3);
		this.level = l;
		select.level = l;
	}

	public void applyLevel(){
		acceptLevel();
		hc.protectLevel = select.level;
	}

	public bool selectLevel(int direction){ //d=-1/+1
		int curl = select.level;
		// A step past 0 or 3 is clamped, and the false return tells the caller nothing changed.
		select.level = Mathf.Clamp(curl+direction, 0, 3);
		return curl!=select.level;
	}

	public float getLevelLeapCosts(){
		// The difference of the two levels' prices: positive when upgrading, negative when
		// downgrading.
		LevelInfo cur = levelInfo[this.level];
		LevelInfo sel = levelInfo[select.level];
		return sel.price - cur.price;
	}
}

[System.Serializable]
public class HomeMaintenance : HomeProperty
{
	public HomeMaintenance(HomeController hc){
		this.hc = hc;
	}

	public string getLevelName(){
		return ((Maintenances)(select.level)).ToString();
	}

	public Maintenances getLevelEnum(){
		return (Maintenances)(select.level);
	}

	/// <summary>
	/// The percent is clamped to 0..125 and then mapped to a level by findLevel; applied and
	/// selected values are set to match.
	/// </summary>
	public void setPercent(ref int p){
		p = Mathf.Clamp(p,0,125);
		select.set(p);
		this.level = select.level;
		this.percent = select.percent;
	}

	public void applyLevel(){
		acceptLevel();
		// percent is set again after acceptLevel, so the exact selected percent is kept instead of
		// the level's table percent.
		this.percent = select.percent;
		hc.maintainPercent = select.percent;
	}

	public bool selectLevel(int direction){ //d=-1/+1
		// Steps to the nearest candidate below or above the current selection; with no such
		// neighbour nothing changes and false is returned. The bitwise & evaluates both operands.
		int curpc = select.percent;
		select.findNeighbours();
		if(direction<0 & select.s1)select.set(select.p1);
		if(direction>0 & select.s2)select.set(select.p2);
		return curpc!=select.percent;
	}

	public float getLevelLeapCosts(){
		LevelInfo cur = levelInfo[this.level];
		LevelInfo sel = levelInfo[select.level];
		// Cost is the price difference plus the percent change, with the percent change counted
		// twice when the selection is above 100. For example, going from level 1 at 50% (price 20)
		// to level 2 at 110% (price 40) costs 20 + 60 + 60 = 140. A negative total is reduced to
		// zero only when the selected level is 0.
		float dprice = sel.price - cur.price;
		float diffa = select.percent - (float)this.percent;
		float diffb = select.percent > 100 ? (select.percent - (float)this.percent) : 0;
		float diffe = dprice + diffa + diffb;
		float factor = ( (diffe<0) & (select.level==0) ) ? 0.0f : 1.0f;
		return diffe*factor;
	}

	public int getPosition(){
		// Signed distance of the selection from the applied percent.
		return select.percent - this.percent;
	}
}

/// <summary>
/// Tentative choice for a HomeProperty: a level and a percent, plus the nearest lower (p1, s1) and
/// higher (p2, s2) candidate percents found by findNeighbours.
/// </summary>
public class HomeSelect
{
	public int level;
	public int percent;
	public bool s1;
	public bool s2;
	public int p1;
	public int p2;

	private HomeProperty hp;

	public HomeSelect(HomeProperty hp){
		this.hp = hp;
	}

	public void set(int pc){
		percent=pc;
		level=findLevel(pc);
	}

	/// <summary>
	/// Returns the last level whose table percent is at least pcent and whose previous percent is
	/// below it; with ascending percents that is the bracket holding pcent. For percents 25, 50,
	/// 100 and 125, a value of 60 gives level 2 and a value of 0 gives level 0, while a value above
	/// the last percent leaves the result at -1.
	/// </summary>
	public int findLevel(int pcent)
	{
		int cur = -1;
		int nxt = -1;
		for(int l=0; l < hp.levelInfo.Length; l++)
		{
			if(pcent>cur & pcent<=hp.levelInfo[l].percent)nxt=l;
			cur = (int)hp.levelInfo[l].percent;
		}
		return nxt;
	}

	public void findNeighbours()
	{
		// The sentinels -1000 and 1000 lie outside the 0..125 range, so any real candidate
		// replaces them.
		s1=false;
		s2=false;
		p1=-1000;
		p2=1000;
		// The applied percent is a candidate too, so the player can step back to the current
		// setting even when it lies between table percents.
		compare(hp.percent);
		for(int l=0; l < hp.levelInfo.Length; l++)
			compare((int)(hp.levelInfo[l].percent));
	}

	public void compare(int pc)
	{
		// A candidate has to be strictly below or above the selection and closer than the best so
		// far; values equal to the selection are ignored.
		if(pc<percent & pc>p1){
			p1=pc;
			s1=true;
		}
		if(pc>percent & pc<p2){
			p2=pc;
			s2=true;
		}
	}
}

public class HomesPage
{
	public string titleText;
}

public class HomesLevel
{
	public HomeLevelText protect = new HomeLevelText();
	public HomeLevelText maintain = new HomeLevelText();
}

public class HomeLevelText
{
	public List<string> get = new List<string>();
	public List<string> got = new List<string>();
}

/// <summary>
/// Static store of per-level texts and of every home controller found; init fills the texts before
/// it looks for homes.
/// </summary>
public class HomesMaster {
	public static HomesPage protect = new HomesPage();
	public static HomesPage maintain = new HomesPage();
	/// <summary>
	/// Four entries, one per level, created in initHomeStrings; getLevel returns null before init
	/// and throws outside 0..3.
	/// </summary>
	public static HomesLevel[] level = new HomesLevel[4];

	public static List<HomeController> hcons = new List<HomeController>();

	public static HomesLevel getLevel(int i){
		return level[i];
	}

	public static HomeController getCurrentHome(){
		// Casts the oc of ObjectMaster.oi, which selectObject sets, to HomeController; when it is
		// not one, a warning is logged and null is returned.
		HomeController hcon = ObjectMaster.oi.oc as HomeController;
		if(hcon==null)Debug.LogWarning("HomesMaster.getCurrentHome() OC not of type HC => returning null!");
		return hcon;
	}

	public static void init(){
		initHomeStrings();
		initHomeControllers();
	}

	private static void initHomeControllers(){
		Transform root = ObjectLoader.findTransform("Homes");
		if(root==null){
			Debug.LogError("initHomeControllers() Root-GO not found");
			return;
		}
		// Only direct children of "Homes" are scanned; children without a HomeController are
		// skipped, and each one found is initialised before it is added to the list.
		foreach (Transform ct in root) {
			HomeController c = ct.GetComponent<HomeController>();
			if(c!=null){
				c.init();
				hcons.Add(c);
			}
		}
	}

	private static void initHomeStrings(){
		protect.titleText = "Home Protection";
		maintain.titleText = "Home Maintenance";
		
		level[0] = new HomesLevel();
		level[1] = new HomesLevel();
		level[2] = new HomesLevel();
		level[3] = new HomesLevel();

		// Each level has get texts, worded for a pending choice, and got texts, worded for a level
		// already held.
		level[0].protect.get.Add("This Home will be");
		level[0].protect.get.Add("covered by the community");
		level[0].protect.got.Add("This Home is completely");
		level[0].protect.got.Add("covered by the community");

		level[1].protect.get.Add("Gives the Home a basic");
		level[1].protect.get.Add("amount of shelter");
		level[1].protect.got.Add("The Home is under basic shelter,");
		level[1].protect.got.Add("which ensures elementary safety.");

		level[2].protect.get.Add("This level provides a high");
		level[2].protect.get.Add("amount of protection");
		level[2].protect.got.Add("This Home is secured");
		level[2].protect.got.Add("by a high degree of protection");

		level[3].protect.get.Add("Assures full protection");
		level[3].protect.get.Add("and the maximum amount of shelter.");
		level[3].protect.got.Add("This home is under full protection,");
		level[3].protect.got.Add("which makes it a very safe place to live.");

		level[0].maintain.get.Add("This is barely enough to live in.");
		level[0].maintain.get.Add("It won't rain through the roof,");
		level[0].maintain.get.Add("though there is much to desire.");
		level[0].maintain.got.Add("This is just good enough to live in.");
		level[0].maintain.got.Add("It doesn't rain through the roof,");
		level[0].maintain.got.Add("though there's much to be desired else.");

		level[1].maintain.get.Add("The House will be in decent condition.");
		level[1].maintain.get.Add("Only some minor repairs might occur.");
		level[1].maintain.got.Add("The House is in Ok condition,");
		level[1].maintain.got.Add("just the usual repairs here and there.");
		level[1].maintain.got.Add("Overall, this is a fairly good place to live.");

		level[2].maintain.get.Add("This Home will be very cozy, livalbe,");
		level[2].maintain.get.Add("and impressive inside and out.");
		level[2].maintain.get.Add("Many people will be attracted to move here.");
		level[2].maintain.got.Add("This Home makes a great impression");
		level[2].maintain.got.Add("inside and out. It is very cozy,");
		level[2].maintain.got.Add("so everyone likes to live here.");

		level[3].maintain.get.Add("Push this House to top condition,");
		level[3].maintain.get.Add("so this little jewel will be an outstanding");
		level[3].maintain.get.Add("and very desireable place to live.");
		level[3].maintain.got.Add("The excellent condition of this marvel");
		level[3].maintain.got.Add("makes it an outstanding and very exclusive");
		level[3].maintain.got.Add("place to live. This easily surpasses");
		level[3].maintain.got.Add("most people's wishes and dreams.");
	}
}
