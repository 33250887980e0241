/*
 * Runs a set of vehicles each frame. start builds the shuffled list of three-line texts and sets
 * up the pointer. It then collects road objects, wraps each child of the Autos object as an Auto,
 * starts every vehicle controller and selects id 1. updateFrame reads input once into shared
 * AutoActions, runs each vehicle through a fixed sequence of state, action, movement,
 * type-specific and presentation steps, and then handles key shortcuts and the GUI. AutoSelector
 * is shared by every vehicle; its id decides which vehicle the camera follows, and its changed
 * flag makes the camera retarget once.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Wraps one vehicle GameObject; ac stays null when the object has no AutoController, and the
/// per-frame calls in CarsController read ac without a check.
/// </summary>
[Serializable]
public class Auto
{
	public AutoController ac;

	public void assignType( GameObject gob )
	{
		ac = gob.GetComponent<AutoController>();
		if( ac == null )
		{
			Debug.LogError( "FAIL: Auto has no AutoController !");
			return;
		}
		ac.mc = gob.GetComponent<MiniController>();
		ac.vc = gob.GetComponent<VanController>();
		ac.bc = gob.GetComponent<BusController>();
		// The checks run Mini, Van, Bus in that order and each one overwrites type, so an object
		// with several type controllers takes the last one found; Mini plus Bus gives Bus.
		ac.type = AutoType.Nothing;
		if( ac.mc != null )
			ac.type = AutoType.Mini;
		if( ac.vc != null )
			ac.type = AutoType.Van;
		if( ac.bc != null )
			ac.type = AutoType.Bus;
		// Type Nothing is only logged; the caller still adds the Auto, and updateAutoType then
		// skips it.
		if( ac.type == AutoType.Nothing )
		{
			Debug.LogError( "FAIL: Auto has no TypeController !");
			return;
		}
	}
}


[Serializable]
public class AutoSelector
{
	public int id;
	public int id0;
	public int count;
	public bool changed;
	public Auto auto;

	/// <summary>
	/// Starts at id 1 with changed set, so the first frame's updateCameraTarget points the camera
	/// at the vehicle with id 1; id0 of 0 records that nothing was selected before.
	/// </summary>
	public void setup( int autoCount )
	{
		id = 1;
		id0 = 0;
		count = autoCount;
		changed = true;
	}

	/// <summary>
	/// With delta +1, ids cycle through 1..count: for count 3, id 1 gives 2, 2 gives 3, and 3 gives
	/// (3%3)+1 = 1. With count 1 the id stays 1 and changed is false; a count of 0 makes the modulo
	/// throw DivideByZeroException.
	/// </summary>
	public void nextCar( int delta )
	{
		id0 = id;
		id = (id % count) + delta;
		changed = ( id != id0 );
	}

	/// <summary>
	/// num is stored without a range check; if no vehicle has that id, updateCheck never matches
	/// and selected.auto keeps its previous value.
	/// </summary>
	public void selectCar( int num )
	{
		id0 = id;
		id = num;
		changed = ( id != id0 );
	}

	/// <summary>
	/// Called for each Auto every frame, so selected.auto follows an id change within the same
	/// frame loop; it reads auto.ac.id, so ac must be set.
	/// </summary>
	public void updateCheck( Auto auto )
	{
		if( id == auto.ac.id )
			this.auto = auto;
	}
}


/// <summary>
/// Serves rows of three text lines in a shuffled order that repeats only after every row has been
/// handed out once; createList must run before getItem.
/// </summary>
public class ThreeLiners
{
	public string[,] items;
	/// <summary>
	/// A struct, so getItem writes its rows in place and hands back a copy.
	/// </summary>
	public ThreeLiner item;

	private int iCount;
	/// <summary>
	/// A shuffled permutation of row indices; getItem walks this array instead of items directly.
	/// </summary>
	private int[] iRefs;
	private float[] iKeys;
	/// <summary>
	/// Starts at -1 so that the first getItem(1) lands on position 0.
	/// </summary>
	private int iPos = -1;


	public ThreeLiners()
	{
	}


	/// <summary>
	/// Advances the cursor by iStep with wraparound: with 10 rows and iPos 9, a step of 1 gives 0.
	/// C# % keeps the sign of the dividend, so iPos+iStep must not be negative. An iCount of 0, as
	/// before createList, throws. The same item field is overwritten on every call.
	/// </summary>
	public ThreeLiner getItem( int iStep )
	{
		iPos = (iPos+iStep) % iCount;
		int i = iRefs[iPos];
		item.row1 = items[i,0];
		item.row2 = items[i,1];
		item.row3 = items[i,2];
		return item;
	}

	/// <summary>
	/// Order matters: iCount is read from the loaded table, and the shuffle sizes its arrays from
	/// iCount.
	/// </summary>
	public void createList()
	{
		loadItems();
		iCount = items.GetLength(0);
		shuffleItems();
	}



	//--- privates

	private void loadItems()
	{
		// Each row is one message, and columns 0 to 2 are its three lines; an empty string leaves
		// that line blank.
		items = new string[,]
		{	
			{"Green", "is the new", "Blue"},
			{"Drive", "Fair", ""},
			{"Drive", "Sane", ""},
			{"Ferry", "Tails", ""},
			{"Furry", "Roads", ""},
			{"Tasty", "Tires", ""},
			{"Rubber", "Gums", ""},
			{"Ain't", "Beer", ""},
			{"Beer", "Truck", ""},
			{"Lorries", "Unlimited", ""},
			{"Sixteen", "Tons", "you load"},
			{"O.M.G.", "Transports", ""},
			{"High", "Wheels", ""},
			{"Gob's", "Garbage", ""},
			{"Trashers", "United", ""},
			{"Wheel", "On", ""},
			{"", "?", ""},
			{"Desire", "Deliveries", ""},
			{"Feels", "On", "Wheels"},
			{"YEP", "Parcels", ""},
			{"Free", "To", "Pass"},
			{"Needs", "Tuning", ""},
			{"FM", "96.3", "Radio"},
			{"Free", "for", "Overhaul"},
			{"Carl's", "Cargoes", ""},
			{"Tumbly", "Tires", ""},
			{"Chake's", "Cheese", ""},
			{"Service", "Me", ""},
			{"Tuning", "Time", ""},
			{"Nerds", "Negligees", ""},
			{"Big", "Bubble", "Gums"},
			{"8", "Milion", "Miles"},
			{"The", "Heavier", "You Load"},
			{"Don't", "Do", "Trucks"},
			{"Wheels", "Of", "Fury"},
			{"Bloomy", "Prospects", ""},
			{"Cargonite", "Insite", ""},
			{"GoGoGo", "Transports", ""},
			{"India", "12K Miles", "Ahead"},
			{"Clear", "To Pass", ""},
			{"Long Way", "Rollin", ""},
			{"The Road", "Is My Home", ""},
			{"Chemical", "Waste", ""},
			{"Bitterfeld", "Is Not Far", ""},
			{"Pills &", "More", ""},
			{"", "Beer", ""},
			{"Arial", "Airlines", ""},
			{"Cast", "Away", "Cargoes"},
			{"Left", "Sock", "Deliveries"},
			{"Lost", "&", "Found"},
			{"Factory", "Outlet", ""},
			{"Welcome", "To", "Trudering"},
			{"Missed", "Mixed", "Items"},
			{"Worn", "Sportswear", ""},
			{"Mixed", "Content", ""},
			{"No. 1", "Veggie", "Chickens"},
			{"Dog", "Water", ""},
			{"Joony", "Tea", ""},
			{"Dogs", "Fav", ""},
			{"Drive", "Bumpy", ""},
			{"Secret", "Inside", ""},
			{"Play", "More", ""},
			{"Bratwurst", "Point", "Is Not Far"},
			{"Play More", "", "Skip Chore"},
			{"LUK", "Ahead", ""},
			{"Not", "Exactly", "Brickworld"},
			{"Almost", "About", ""},
			{"Look", "A", "Hat"},
			{"Worn", "Wigs", ""},
			{"Wear", "More", "Wigs"},
			{"Ok", "with", "Tipping"},
			{"Newbs", "Noodles", ""},
			{"Petuna", "Petrol", ""},
			{"Rate", "My", "Driving"},
			{"Driving", "Good ?", ""},
			{"Garb's", "Garbage", ""},
			{"Don't Ask", "for my", "Licence"},
			{"Big", "Data", "Container"},
			{"Fearsome", "Freight", ""},
			{"Lucky", "Load", ""},
			{"Nothing", "Inside", "So Don't Ask"},
			{"", "void", ""},
			{"Dash", "if you", "Dare"},
			{"Rossmeyer", "Roses", ""},
			{"Tulip", "Transports", ""},
			{"Mongo", "Motors", ""},
			{"Play", "Congo", "Bongo"},
			{"Cheesy", "Roads", ""},
			{"Nutty", "Nurbs", ""},
			{"Don't", "Wake Up", "Driver"},
			{"Notice", "Something ?", ""},
			{"(( You ))", "Again", "!"},
			{"Your", "Mother", ""},
			{"Furry", "Roads", ""},
			{"Fury", "Roars", ""},
			{"Mad", "At Max", "Dot Com"},
			{"So", "Trucky", ""},
			{"Trippy", "Truck", "Transports"},
			{"Not", "Quite", "Lemon"},
			{"Not", "Exactly", "Green"},
			{"Drive Sober", "Like Me.", ""},
			{"Bratwurst", "Point", ""},
			{"Drive-In", "50 Miles", "Ahead"},
			{"Ken Trucky", "Cried Frigging", "Dishes"},
			{"Next", "Rubber", "Duck"},
			{"Avoid", "Distance", ""},
			{"Halfway", "Home", ""},
			{"Drivers", "Seat", "is Free"},
			{"Hitchhikers", "Heaven", ""},
			{"Mountain", "closed for", "Repairs"},
			{"Heaven", "Open", "24h"},
			{"Like me", "if you are", "like Me"},
			{"Pedestrians", "will be", "run over."},
			{"Honey", "Wheels", ""},
			{"Roll", "Over", "Beethoven"},
			{"RPM", "Parcels", ""},
			{"Less RPM", "but more HP", "than You."},
			{"Blitz", "Bring", "Service"},
			{"RollinFood", "Meals", ""},
			{"Rolley", "Roads", ""},
			{"Rubby", "Roads", ""},
			{"Packin", "Pals", "Inc."},
			{"Trash", "Titan", "Tom"},
			{"Doody", "Free", "Articles"},
			{"", "Inflatables", ""},
			{"Puppies", "&", "Dolls"},
			{"Your", "Ad", "Here"},
			{"Dude", "Deliveries", ""},
			{"Ok", "Drives", ""},
			{"I", "take", "Hitchhikers"},
			{"I ", "accept", "Hitchhikers"},
			{"Honk", "when", "Hot"},
			{"Schmuck", "Services", ""},
			{"Dogs", "Allowed", ""},
			{"Jodel", "Journeys", ""},
			{"Happy", "Juice", ""},
			{"", "Groceries", ""},
			{"", "Bio Waste", ""},
			{"", "Big Load", ""},
			{"Big", "Loads", "Inc"},
			{"Light", "Metals", ""},
			{"Caution", "Flammable", "Content"},
			{"Non", "Explosives", ""},
			{"Not", "A", "Number"},
			{"", "Ores", ""},
			{"Empty", "Inside", ""},
			{"", "Crates", ""},
			{"Farming", "Needs", ""},
			{"", "Accessories", ""},
			{"Whats", "Inside", ""},
			{"Interesting", "Content", ""},
			{"Take Up", "On Me", ""},
			{"", "Behave", ""},
			{"B", "Have", "N"},
			{"", "Commodore", ""},
			{"Sunshine", "Sales", ""},
			{"Blizzard", "Deliveries", ""},
			{"Roughly", "Rolls", ""},
			{"GoGo", "4", "Glory"},
			{"Almost", "Yet", ""},
			{"Yeti", "Transports", ""},
			{"Lush", "Logistics", ""},
			{"", "Soap", ""},
			{"Soap", "&", "Services"},
			{"Clumsy", "Cargoes", ""},
			{"OnTime", "Deliveries", ""},
			{"Red", "Flash", "Deliveries"},
			{"Dash", "Deliveries", ""},
			{"Why", "Green", ""},
			{"Default", "&", "Riches"},
			{"Lore's", "Lorries", ""}, 
			{"Inflame", "ables", ""},
			{"Call for", "Dream Job", "060-889"},
			{"Heaven", "Next Turn", "Left"},
			{"", "Firecrackers", ""},
			{"", "WoolWare", ""},
			{"", "Wools & Tools", ""},
			{"Suprise", "Box", ""},
			{"Boring", "Ad", ""},
			{"Your", "Mother", ""},
			{"Cans", "Crates", "Barrels"},
			{"Follow", "Mee", ""},
			{"", "inflammable", ""},
			{"", "Fire Proof", ""},
			{"Dry", "Ice", ""},
			{"64", "Tons", ""},
			{"Why", "Not ?", ""},
			{"Seventy", "Three", ""},
			{"Hot", "Coffee", ""},
			{"Think", "Twice", "Transports"},
			{"Triple", "TTT", "Transports"},
			{"Roamy", "Roads", ""},
			{"", "Roadenary", ""},
			{"Miles", "Mania", ""},
			{"", "55 Miles", ""},
			{"TopSpeed", "Already", ""},
			{"Speedy", "Solutions", ""},
			{"Quality", "over", "Quickness"},
			{"Tricky", "Traffics", ""},
			{"Cargo", "Master", ""},
			{"Gifts", "n", "More"},
			{"Sober", "Solutions", ""},
			{"Add", "Ad", "Here"},
			{"Another", "Message", ""},
			{"Deep", "Message", ""},
			{"Furry", "Foods", ""},
			{"Lost", "Wigs", ""},
			{"Lefts", "Socks", "Ltd."},
			{"Mars", "Mission", "Applicants"},
			{"Moon", "Colony", "Candiates"},
			{"", "Fugitives", ""},
			{"Jailhouse", "Inmates", ""},
			{"", "Homecomers", ""},
			{"Thingy", "Parts", ""},
			{"Why ?", "", "Plz. Specify"},
			{"Cargo", "Warrior", ""},
			{"Considerable", "Torque", ""},
			{"Driven", "By", "Nature"},
			{"Running on", "Fuel Cells", "(just kidding)"},
			{"Bring", "Back", "Service"},
			{"Total", "Eclipse", "Articles"},
			{"Why", "Do It", "Yourself ?"},
			{"Tools", "&", "Manuals"},
			{"Books", "Big", "Sellout"},
			{"", "E-Books", ""},
			{"Memory", "Sticks", ""},
			{"Wireless", "LAN", "Cables"},
			{"Hot", "Air", ""},
			{"", "Parfumes", ""},
			{"", "Cosmetics", ""},
			{"Missing", "Left", "Socks"},
			{"Jack", "In", "Boxes"},
			{"Boxed", "Jacks", ""},
			{"Upgrades", "Powerups", "Goodies"},
			{"Blocky", "Sprites", ""},
			{"Colored", "Pixels", ""},
			{"Liquid", "Nitrogen", ""},
			{"", "Polygons", ""},
			{"2nd Hand", "Vectors", ""},
			{"Additional", "Dimensions", ""},
			{"Extra", "Low", "Resolutions"},
			{"Cleaning", "Agents", ""},
			{"Problem", "Childs", ""},
			{"All", "The Good", "Things"},
			{"Triple", "Guess", "Transports"},
			{"", "Goblins", ""},
			{"Liquid", "Hydrogen", ""},
			{"Hero", "On", "Vacation"},
			{"", "Trolls", ""},
			{"Ironic", "Jokes", ""},
			{"Heavens'", "Gates", "& Stairways"},
			{"Guess", "What", ""},
			{"Grilled", "Goods", ""},
			{"Fresh", "Conserves", ""},
			{"Frumpy", "Cookies", ""},
			{"half", "baked", "ideas"},
			{"High", "Quality", "Hopes"},
			{"Chowder", "Rolls", ""},
			{"Hydrogen", "Powered", "(just kidding)"},
			{"Zoo", "Food", ""},
			{"Monkeys", "Favorite", ""},
			{"Moonkey", "Buzzness", ""},
			{"Ferry", "Tails", ""},
			{"Proud", "Pig", "Cosmetics"},
			{"Watch", "Your", "Twelve"},
			{"Twilight", "Trucks", ""},
			{"Liquid", "Contents", ""},
			{"Tucker", "Tom", ""},
			{"Crazy", "Carries", ""},
			{"Anything", "Transports", ""},
			{"Stuff", "Services", ""},
			{"Roadeo", "Active", "Materials"},
			{"SAFE", "Goods", ""},
			{"Core", "Cargoes", ""},
			{"Missing", "Parts", ""},
			{"Tourist", "Guide", ""},
			{"Falling", "Tree", "Transports"},
			{"Sorry", "this is my", "Top Speed"},
			{"Green", "is the", "Color"},
			{"Lime", "is a", "Color ?"},
			{"50", "Shades", "of Green"},
			{"Bio", "Waste", ""},
			{"Jungle", "Accessories", ""},
			{"", "So 2.5D", ""},
			{"Trucky", "Dreams", ""},
			{"Tasty", "Unhealthy", "Food"},
			{"You're", "Alright", ""},
			{"Three", "Line", "Message"},
			{"Trippy", "Roads", ""},
			{"Good", "Graphics", ""},
			{"Full", "of", "Food"},
			{"Healthy", "Food", ""},
			{"", "Medicals", ""},
			{"Hot", "Pizza", ""},
			{"Tuckers", "Trash", ""},
			{"(don't)", "Feed", "Driver"},
			{"Zero", "Carb", "Foods"},
			{"Honk", "when", "Hungry"},
			{"Mixed", "Pickles", ""},
			{"Almost", "Logistics", ""},
			{"Quite", "Fast", ""},
			{"Not", "Very", "Slow"},
			{"Overhaul", "Me", ""},
			{"More", "To Come...", ""},
			{"4Eva", "Now", ""},
			{"", "Milk", ""},
			{"", "White Cake", ""},
			{"", "Goods", ""},
			{"", "Trash", ""},
			{"", "SAFE", ""},
			{"", "Neva Stop", ""},
			{"Vega", "Vans", ""},
			{"Sylent", "Green", ""},
			{"Good", "Intents and", "Advices"},
			{"Bitter", "Lemon", ""},
			{"At", "TopSpeed", "Already"},
			{"Chewy", "Teeth", "Implants"},
			{"UFO", "Parts", ""},
			{"Repair", "Tools", ""},
			{"Yummy", "Gums", ""},
			{"Chubby", "Chicken", ""},
			{"Fat", "Happy", "Pigs"},
			{"Over", "Load", ""},
			{"Chucks", "Truck", ""},
			{"End", "Of The", "Road"},
			{"Turn", "or", "Break"},
			{"Never", "Brake", ""},
			{"I Brake", "For", "Pedestrians"},
			{"Mail Me", "At", "Dot Com"},
			{"Hot", "And", "Spicy"},
			{"Makes", "Sense", ""},
			{"Possibly", "Parcels", ""},
			{"", "SaYes", ""},
			{"In", "Flame", "Ables"},
			{"Fat", "- X -", ""},
			{"Mixed", "Contents", ""},
			{"Fresh", "Contents", ""},
			{"", "Breakables", ""},
			{"Watch", "Tail", ""},
			{"Not", "Yellow", ""},
			{"Almost", "About", ""},
			{"Blocky", "Roads", ""},
			{"Name", "the", "Game"},
			{"Full", "Throttle", ""},
			{"You are", "the One", ""},
			{"Safe", "Us", ""},
			{"Meaningful", "Message", ""},
			{"Blocks", "Ahead", ""},
			{"May", "B", "Yes"},
			{"", "Fireworks", ""},
			{"", "No Danger", ""},
			{"Trucky", "Roads", ""},
			{"Wild", "Wild", "Wheels"},
			{"micro", "UPS", ""},
			{"Heavy", "Load", ""},
			{"", "Not Crossy", ""},
			{"", "Road Ahead", ""},
			{"Not", "Precisely", "A Motel"},
			{"Almost", "Yes", ""},
			{"Sky", "Ltd.", ""},
			{"Mush", "Rooms", ""},
			{"Hotel", "on", "Wheels"},
			{"A Bit", "of Bytes", ""},
			{"Bitty", "Bytes", ""},
			{"Re", "Lags", ""},
			{"No. 1", "Porsche", ""},
			{"PAL", "Parcels", ""},
			{"Lucky", "Lorries", ""},
			{"Voxel", "Deliveries", ""},
			{"4th", "Dimension", "Drives"},
			{"Sign", "Here", "....."},
			{"", "CuBeX", ""},
			{"", "void", ""},
			{"Nuthin", "Inside", ""},
			{"Intall", "Insight", ""},
			{"Brainy", "Deliveries", ""},
			{"Not Yet", "But Almost", "Deliveries"},
			{"Oky Doky", "Transports", ""},
			{"Pencils", "&", "Rubbers"},
			{"Safe", "To", "Bail"},
			{"Barf Barf !", "Yummy", "Dog Food"},
			{"Three", "Wishes", "Left"},
			{"Brezels", "&", "Beer"},
			{"Amazing", "Story", ""},
			{"Hydrogen", "Free", "Water"},
			{"Bridges", "Happen", ""},
			{"No Accident", "", "Since 1986"},
			{"Barrel", "O", "Beer"},
			{"Not", "Blitzed", "Since 1995"},
			{"Fake", "Furniture", ""},
			{"Real", "Tortoises", ""},
			{"Smile", "A While", ""},
			{"On", "Autopilot", ""},
			{"High Grade", "Coffee Beans", ""},
			{"Care Free", "", "Since 2003"},
			{"", "Diplomas", ""},
			{"Fresh", "Fruits", ""},
			{"Splicy", "Splines", ""},
			{"Concrete", "Rubble", ""},
			{"Drivers", "Asleep", ""},
			{"Did I miss", "Something", ""},
			{"", "Destructables", ""},
			{"Busy", "Beziers", ""},
			{"O    =", "v", "  __/"},
			{"Division", "By Zero", "Tolerance"},
			{"Noobs", "United", ""},
			{"Mixed", "Garbage", ""},
			{"Game", "Objects", ""},
			{"Angry", "Sprites", ""},
			{"Worn", "Wearables", ""},
			{"Coffee", "Break ?", ""},
			{"Bob's", "Brunches", ""},
			{"Market", "Analysts", ""},
			{"Every Dog", "Has", "His Day"},
			{"Doggy", "Days", ""},
			{"Mheeeeoww!", "Delicious", "Cat Chowder"},
			{"Farmer Freds", "Nutritious", "Nuts"},
			{"Buy", "Blocko", "Bricks"},
			{"Mediocre", "Funny", "Inflatables"},
			{"", "Antiques", ""},
			{"Needful", "Things", ""},
			{"Second", "Hands", ""},
			{"Used", "Brideware", ""},
			{"Used", "Phone", "Books"},
			{"", "Softskills", ""},
			{"Obnoxious", "Organigrams", ""},
			{"Washing", "Powder", ""},
			{"", "Bubbles", ""},
			{"", "Fresh Eggs", ""},
			{"", "Ice Cream", ""},
			{"Amish'", "Accessories", ""},
			{"", "Superstrings", ""},
			{"Higgs", "Particles", ""},
			{"Better", "Learn", "To Drive"},
			{"Whacky", "Wheels", ""},
			{"We Take", "Ur Garbage", "Too !"},
			{"Drive", "Relaxed", "Like Me."},
			{"", "Mousetraps", ""},
			{"Plentyful", "Things", ""},
			{"Frozen", "Fire", ""},
			{"Melissas", "Mashed", "Potatoes"},
			{"Marvellous", "Marbles", ""},
			{"Fried", "Farming", "Goods"},
			{"Strange", "Quarks", ""},
			{"Bye", "Products", ""},
			{"Mongo", "Bongo", ""},
			{"Pee's", "Nuts", ""},
			{"Tumble", "Dryers", ""},
			{"Mixed", "Particles", ""},
			{"Crispy", "Chubby", "Cheeks"},
			{"Hog", "Yowls", ""},
			{"Super", "Positions", ""},
			{"Lost & Found", "Ebay", "Auctions"},
			{"Tool", "Kids", ""}
		};
	}

	/// <summary>
	/// Builds a random permutation by pairing each index with a random key and sorting the indices
	/// by those keys. Each index appears once, so a full pass of getItem with step 1 shows every
	/// row exactly once.
	/// </summary>
	private void shuffleItems()
	{
		iRefs = new int[iCount];
		iKeys = new float[iCount];
		for( int i=0; i<iCount; i++ )
			iRefs[i] = i;

		for( int i=0; i<iCount; i++ )
			iKeys[i] = UnityEngine.Random.value;
		Array.Sort( iKeys, iRefs );
	}

	/// <summary>
	/// Logs rows in table order, not in the shuffled order that getItem uses.
	/// </summary>
	private void showList()
	{
		for( int i=0; i<iCount; i++ )
			Debug.Log( "ThreeLiners.item("+i+") "+items[i,0]+" "+items[i,1]+" "+items[i,2] );
	}

}


/// <summary>
/// Owns the vehicle list and the per-frame objects the vehicles share (actions, selection, pointer,
/// text list). Its lowercase start and updateFrame are not Unity messages, so other code must call
/// them, start first.
/// </summary>
public class CarsController : MonoBehaviour
{
	public Camera mainCamera;
	public Camera guiCamera;
	public CameraController camCon;
	public GuiController guiCon;
	public GuiDialogs guiCon2;
	public GameObject arrowPrefab;
	public RoadMap roadmap;

	/// <summary>
	/// Filled once by loadTrafficObjects in the child order of the Autos object; the list index i
	/// also picks the goal arrow color.
	/// </summary>
	private List<Auto> autos = new List<Auto>();
	public AutoActions actions = new AutoActions();
	public AutoSelector selected = new AutoSelector();
	public AutoCenterMass centerMass = new AutoCenterMass();
	public AutoPointer pointer = new AutoPointer();
	public GuiFrame frame = new GuiFrame();
	public ThreeLiners threels = new ThreeLiners();


	/// <summary>
	/// The order is required: the text list must exist before handout passes it to the vehicles,
	/// and autos must be loaded before initAutoControllers. The pointer range is 24% of screen
	/// height, so 1080 px gives 259.2.
	/// </summary>
	public void start()
	{
		threels.createList();
		pointer.init( Screen.height*0.24f, 2.4f, 0.333f );

		loadTrafficObjects();
		initAutoControllers();
	}

	public void updateFrame()
	{
		guiCon.clearMotions();

		// Input is gathered once into actions before any vehicle runs, so every vehicle sees the
		// same frame's actions.
		actions.clear();
		actions.mapInputs();
		guiCon.updateInputs( actions );
		guiCon2.updateInputs();

		// Per-vehicle order: states, then actions fed and executed, then movement, then the
		// type-specific update, then sound, goals and banner; selection and camera are checked
		// last for each vehicle.
		foreach( Auto auto in autos )
		{
			auto.ac.updateStates( selected );
			auto.ac.updateShadowSprites();
			auto.ac.feedActions( selected, actions, pointer, mainCamera, guiCamera, guiCon.speedometer );
			auto.ac.executeActions();
			auto.ac.moveGameObject();
			updateAutoType( auto );
			auto.ac.updateSoundSmoke( mainCamera );
			auto.ac.updateGoalRoads();
			auto.ac.banner.updateText();
			selected.updateCheck( auto );
			updateCameraTarget( auto );
		}
		// Key shortcuts run after the loop, so a car switched with N gets the camera on the next
		// frame.
		executeKeyActions();
		// selected.auto is whichever vehicle matched the selected id during this frame's loop.
		guiCon.updateFrame( actions, selected.auto );
		guiCon2.updateFrame();
	}

	public void updateFixed()
	{
	}

	/// <summary>
	/// Dispatches to the one type controller that assignType chose; type Nothing gets no call.
	/// </summary>
	private void updateAutoType( Auto auto )
	{
		if( auto.ac.type == AutoType.Mini )
		{
			auto.ac.mc.update( selected, actions );
		}
		if( auto.ac.type == AutoType.Van )
		{
			auto.ac.vc.update( selected, actions );
		}
		if( auto.ac.type == AutoType.Bus )
		{
			auto.ac.bc.update( selected, actions );
		}
	}

	/// <summary>
	/// Counts frames and, once at least a second has passed since the last report, shows that count
	/// and restarts; 58 frames in 1.01 s shows 58. frame.time starts at 0, so the first value
	/// appears once Time.time reaches 1.
	/// </summary>
	public void updateFpsText()
	{
		frame.count++;
		frame.delta += Time.deltaTime;
		float t = Time.time;
		if( (t-frame.time) >= 1.0f )
		{
			frame.time = t;
			frame.fpsValue.text = frame.count.ToString();
			frame.count = 0;
			frame.delta = 0;
		}
	}

	public void executeKeyActions()
	{
		if( actions.keyN.down )
			selected.nextCar( +1 );
		if( actions.keyEsc.down )
			AppHelper.Quit();
		if( actions.keyC.down )
		{
			// Cycles 1 to 2 and back to 1: (1%2)+1 = 2 and (2%2)+1 = 1; a starting value of 0
			// becomes 1.
			Game.Controls.fingersUsed = (Game.Controls.fingersUsed % 2) + 1;
			if( Game.Controls.fingersUsed == 1 ) GuiMessager.setText( 2.0f, "ONE-Finger control mode selected" );
			if( Game.Controls.fingersUsed == 2 ) GuiMessager.setText( 2.0f, "TWO-Finger control mode selected" );
		}
	}

	/// <summary>
	/// The non-short-circuit &amp; evaluates both sides. The flag is cleared only when a vehicle
	/// with the selected id exists, so a selection with no match leaves changed set.
	/// </summary>
	private void updateCameraTarget( Auto auto )
	{
		if( selected.changed & (selected.id == auto.ac.id) )
		{
			selected.changed = false;
			camCon.changeTrackObject( auto.ac.gob.transform );
		}
	}

	/// <summary>
	/// Roads are found by the RoadK name prefix among the active objects that FindObjectsOfType
	/// returns. Vehicles are the direct children of the object named Autos, which must exist or
	/// cont.transform throws.
	/// </summary>
	private void loadTrafficObjects()
	{
		GameObject[] list;
		GameObject cont;
		GameObject item;
		
		// get roads
		roadmap.initialize( 12, 24 );
		list = GameObject.FindObjectsOfType<GameObject>();
		cont = GameObject.Find( "Autos" );
		for( int i=0; i<list.Length; i++ )
		{
			if( (list[i]).name.StartsWith("RoadK") )
				roadmap.all.roads.Add( list[i] );
		}
		// mapRoads runs only after every road has been added.
		roadmap.mapRoads();
		
		// prepare autos
		for( int i=0; i<cont.transform.childCount; i++ )
		{
			Auto auto = new Auto();
			item = (cont.transform.GetChild(i)).gameObject;
			// assignType may leave ac null or type Nothing; the Auto is added either way.
			auto.assignType( item );
			autos.Add( auto );
		}
	
		Debug.Log( "loadTrafficObjects() Counts: Roads = "+roadmap.all.roads.Count+", Cars = "+autos.Count );
	}

	/// <summary>
	/// Starts each vehicle's AutoController before its type controller, which receives that
	/// AutoController; every vehicle gets the same roadmap and text list.
	/// </summary>
	private void initAutoControllers()
	{
		for( int i=0; i<autos.Count; i++ )
		{
			var auto = autos[i];
			auto.ac.start();
			auto.ac.initShadowSprites( Game.Grafix.useShadowSprites );
			auto.ac.tweakCenterOfMass( centerMass );
			auto.ac.createGoalArrow( arrowPrefab, createArrowColor(i) );
			auto.ac.handout( roadmap, threels );
			if( auto.ac.type == AutoType.Mini )
				auto.ac.mc.start( auto.ac );
			if( auto.ac.type == AutoType.Van )
				auto.ac.vc.start( auto.ac );
			if( auto.ac.type == AutoType.Bus )
				auto.ac.bc.start( auto.ac );
		}

		// setup makes id 1 current. autos[0] needs at least one vehicle, and it sets selected.auto
		// only if its ac.id is 1; otherwise the first updateFrame loop finds the match.
		selected.setup( autos.Count );
		selected.updateCheck( autos[0] );
	}
	
	/// <summary>
	/// The channels are sines of i radians shifted by 90 and 180 degrees, scaled into 0.2 to 1.0,
	/// with alpha 0.7. i=0 gives (0.6, 1.0, 0.6); i=1 gives about (0.94, 0.82, 0.26).
	/// </summary>
	private Color createArrowColor( int i )
	{
		float pi_2 = Mathf.PI/2.0f;
		float r = (Mathf.Sin( i       )*0.4f)+0.6f;
		float g = (Mathf.Sin( i+pi_2  )*0.4f)+0.6f;
		float b = (Mathf.Sin( i+pi_2*2)*0.4f)+0.6f;
		return new Color( r, g, b, 0.7f );
	}

}
