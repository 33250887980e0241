/*
 * Runs an animated pop-up panel built from child objects under a dialog root. init() binds the
 * scene parts for one PanelType, and startup() picks the tree (home, person or car) and begins the
 * open sequence. Each frame, updateFrame() runs the current PanelFlow step, then animatePanel()
 * advances the alpha, width, height and per-line typing tweens while activity is above zero. The
 * sequence fades in, grows the width and then the height, types the body lines, and waits in Ready
 * until shutdown() requests a fade-out that ends in Disabled. Home protect and maintain panels can
 * also step and apply levels, which reloads the text, size and layout in place.
 */
using System;
using UnityEngine;

using Mad;

[System.Serializable]

public class GuiPanel
{
	//--------------------------------------------------------------------------
	//  Public members :
	//--------------------------------------------------------------------------
	
	public PanelType 	type;

	/// <summary>
	/// Created by initComponents() during init(), so they are null until init() has run.
	/// </summary>
	public PanelHead	head;
	public PanelBody	body;
	public PanelArea	area;

	/// <summary>
	/// Get, Left, Right and Cross are loaded only for protect, maintain and item panels, and Cross
	/// also for stats panels. Symbol, Liner and Body are loaded for every type.
	/// </summary>
	public PanelButton	butSymbol;
	public PanelButton	butLiner;
	public PanelButton	butBody;
	public PanelButton	butLeft;
	public PanelButton	butGet;
	public PanelButton	butRight;
	public PanelButton	butCross;


	//--------------------------------------------------------------------------
	//  Private members :
	//--------------------------------------------------------------------------

	private TreeType 	treeType;

	/// <summary>
	/// Fetched again on each startup(), so a reused panel follows the current home, person and car.
	/// hcon is also read by the level and pay-amount methods.
	/// </summary>
	private HomeController hcon;
	private PersonController pcon;
	private AutoController acon;

	/// <summary>
	/// 0 means the root is hidden and nothing animates. activate() sets 1 at Start and 2 from
	/// Inflated onward. animatePanel() runs only while this is above zero.
	/// </summary>
	public int			activity;

	/// <summary>
	/// shutdown() sets this and startup() clears it. Only flowReady() consumes it.
	/// </summary>
	public Semaphore	fadeOut 				= new Semaphore();

	/// <summary>
	/// Holds the current PanelFlow. setFlow() passes this panel along with the state, so
	/// flow.method() in updateFrame() runs the step for that state.
	/// </summary>
	public StateMaker<PanelFlow>	flow 		= new StateMaker<PanelFlow>();
	public PanelTweens	tween					= new PanelTweens();
	public PanelTypes	panType					= new PanelTypes();

	private Transform root;

	private GuiDialogs gd;

	//--------------------------------------------------------------------------
	//  Public methods :
	//--------------------------------------------------------------------------
	public GuiPanel ()
	{
	}

	/// <summary>
	/// init() must have run first, because initialize() and flowStart() use head, body and the
	/// panType flags built there.
	/// </summary>
	public void startup(GameObject go, TreeType tt)
	{
		activity = 0;
		fadeOut.clear();
		treeType = tt;
		initialize();
		setFlow(PanelFlow.Start);
	}

	private void initialize()
	{
		Debug.Log("GuiPanel.initialize() pt = " + type + " tt = " + treeType);

		hcon = HomesMaster.getCurrentHome();
		pcon = PersonsMaster.getCurrentPerson();
		acon = CarsMaster.getCurrentAuto();

		// Only home about, protect and maintain panels get the home sprite. The person face below
		// uses a negative x scale, which mirrors it horizontally.
		if (treeType == TreeType.Home && panType.isAboutProtectMaintain)
		{
			head.symbol.ren0.sprite = hcon.homeSprite;
			head.symbol.ren1.sprite = hcon.homeSprite;
			head.symbol.setScale(1.2f, 1.2f);
			head.symbol.color0 = new Color(0.50f, 0.50f, 0.50f, 1.00f);
			head.symbol.ren0.color = head.symbol.color0;
		}
		if (treeType == TreeType.Person)
		{
			if (panType.isAbout)
			{
				head.symbol.ren0.sprite = pcon.faceSprite;
				head.symbol.ren1.sprite = pcon.faceSprite;
				head.symbol.setScale(-1.28f, 1.12f);
				head.symbol.color0 = new Color(0.00f, 0.00f, 0.00f, 1.00f);
				head.symbol.ren0.color = head.symbol.color0;
			}

			if (panType.isItem)
			{
			}
		}
		if (treeType == TreeType.Car)
		{
			if (panType.isStats)
			{
				Debug.Log("GuiPanel.initialize() ttype = car; ptype = stats (todo)...");
			}
		}
	}

	public void shutdown()
	{
		fadeOut.set();
	}

	public void updateFrame()
	{	
		// The state step runs before animation, so a tween switched on by a step (such as height
		// in flowInflating) already moves in the same frame.
		flow.method();
		
		if (activity > 0) animatePanel();
	}

	public void flowDisabled()
	{
	}

	public void flowStart()
	{
		activate(1);

		// Text is loaded and the size computed before the tweens are set, because the width and
		// height tweens take body.width and body.height as their aims. animatePanel() later
		// overwrites those fields with the tweened values, so the aims are what keep the target.
		loadPanelText();
		// recalc size of panel
		computeSize();

		tween.alpha.set(0, 1, 2, true);
		tween.width.set(body.wmin, body.width, 20f, true);
		// Height is created switched off, so it stays at hmin (0) while the width grows. For
		// example, 0.7 to 8 at 20 units per second takes about 0.37 s before flowInflating() turns
		// the height on.
		tween.height.set(body.hmin, body.height, 20f, false);

		head.title.showText(0);

		body.showCaption(0);
		// The typing amount is reset to 0, so showTexts(1) draws every line as an empty substring
		// until flowInflated() restarts the typing.
		body.setTyping(0f, 0f, 0f, false);
		body.showTexts(1);

		setFlow(PanelFlow.Inflating);
	}

	public void flowInflating()
	{
		if (tween.width.reached())
		{
			// The width has finished, so the height growth starts.
			tween.height.on = true;
		}

		if (tween.height.reached())
		{
			setFlow(PanelFlow.Inflated);
		}
	}

	public void flowInflated()
	{
		activate(2);

		// With both size tweens off, animatePanel() stops calling body.setSize() and
		// applyLayout(), so the inflated size is left alone.
		tween.width.on = false;
		tween.height.on = false;

		head.title.showText(2);

		body.showCaption(2);
		// Amount goes from 0 to 1 at speed 2, so every line is revealed in parallel over 0.5 s.
		body.setTyping(0, 1f, 2f, true);

		setFlow(PanelFlow.Texting);
	}

	public void flowTexting()
	{
		// isTyping() is false as soon as one line finishes or when there are no lines, so a panel
		// with no lines passes straight to Ready.
		if (!body.isTyping()) setFlow(PanelFlow.Ready);
	}

	public void flowReady()
	{
		// fadeOut is checked only in this state, so closing never begins while the panel is still
		// opening or typing.
		if (fadeOut.use())
		{
			// Fades from 1 to 0 at speed 2, which takes 0.5 s.
			tween.alpha.set(1, 0, 2, true);
			setFlow(PanelFlow.Closing);
		}
	}

	public void flowClosing()
	{		
		if (tween.alpha.reached())
		{
			// The root is hidden only after the fade has reached zero.
			activate(0);
			setFlow(PanelFlow.Disabled);
		}
	}

	public void animatePanel()
	{
		float dt = Time.deltaTime;

		if (tween.alpha.on)
		{
			tween.alpha.move(dt);
			setAlphas(tween.alpha.value);
		}

		if (tween.width.on)
		{
			tween.width.move(dt);
		}

		if (tween.height.on)
		{
			tween.height.move(dt);
		}

		// Resizing and relayout happen only while a size tween is on, so the layout is not rebuilt
		// every frame once the panel has inflated.
		if (tween.width.on | tween.height.on)
		{
			body.setSize(tween.width.value, tween.height.value);
			applyLayout();
		}

		if (body.isTyping())
		{
			// Advances the typing, then redraws in mode 1, which shows the first (int)(length ×
			// amount) characters of each line.
			body.moveTyping(dt);
			body.showTexts(1);
		}
	}

	//--------------------------------------------------------------------------
	//  Public API :
	//--------------------------------------------------------------------------
	public void selectLevel(int direction)
	{
		// The direction is passed to the current home's protect or maintain state. The panel
		// reloads only when that call reports a change, so a step that selects nothing leaves the
		// display as it is.
		hconCheck();

		if (panType.isProtect)
		{
			bool didSelect = hcon.protect.selectLevel(direction);
			if (didSelect)
			{
				reloadPanel();
			}
		}
		if (panType.isMaintain)
		{
			bool didSelect = hcon.maintain.selectLevel(direction);
			if (didSelect)
			{
				reloadPanel();
			}
		}
	}

	public void acceptLevel()
	{
		hconCheck();

		// The prize is taken from the pay amount before applyLevel() runs, so it uses the cost as
		// it stands before the level is applied.
		spawnPrize();

		if (panType.isProtect)
		{
			hcon.protect.applyLevel();
		}
		if (panType.isMaintain)
		{
			hcon.maintain.applyLevel();
		}

		reloadPanel();
	}
	
	private void spawnPrize()
	{
		int result = getPayAmount();
		
		// The sign is flipped: a pay amount of 50 awards -50, a reduction of -30 awards +30, and
		// zero awards nothing.
		if (result != 0)
		{
			Scoring.awardPrizeScreen(butGet.go, -result);
		}
	}
	
	/// <summary>
	/// Nothing is tweened here. The new size and layout apply at once, then the jump to Inflated
	/// restarts typing for the new lines and shows the captions in full.
	/// </summary>
	private void reloadPanel()
	{
		loadPanelText();
		
		computeSize();

		applyLayout();

		setFlow(PanelFlow.Inflated);
	}

	private void hconCheck()
	{
		// This only logs. It neither returns nor throws, so the caller goes on to use hcon.
		if (hcon == null) Debug.LogError("GuiPanel.changeLevel() Unexpected homeController null-reference !");
	}

	public void activate(int a)
	{
		activity = a;

		// Activity 1 and 2 both keep the root visible.
		bool b = (a >= 1);

		root.gameObject.SetActive(b);
	}

	public void init(GuiDialogs guiDialogs, string rootName, PanelType pt)
	{
		gd = guiDialogs;

		// Transform.Find() looks up rootName as a path under the dialog object and returns null
		// when nothing matches.
		root = gd.gameObject.transform.Find(rootName);

		// The type flags must be set before initComponents(), because the PanelBody constructor
		// reads panType to decide which children to load.
		setPanelTypes(pt);

		initComponents(root);

		setFlow(PanelFlow.Disabled);

		activate(0);
	}

	private void initComponents(Transform root)
	{
		head = new PanelHead(root);

		area = new PanelArea(root);

		if (panType.isItem)
		{
			// Item panels read the ItemLines and ItemCap children, while every other type reads
			// BodyLines and BodyCaps.
			body = new PanelBody(this, root, "ItemLines", "ItemCap");
		}
		else
		{
			body = new PanelBody(this, root, "BodyLines", "BodyCaps");
		}
		
		butSymbol	= new PanelButton(ObjectLoader.loadGameObject(root, "Buttons/Symbol"), 0);
		butLiner	= new PanelButton(ObjectLoader.loadGameObject(root, "Buttons/Liner"), 0);
		butBody		= new PanelButton(ObjectLoader.loadGameObject(root, "Buttons/Body"), 0);

		if (panType.isProtectMaintainItem)
		{
			butGet		= new PanelButton(ObjectLoader.loadGameObject(root, "Buttons/Get"), 1);
			butLeft		= new PanelButton(ObjectLoader.loadGameObject(root, "Buttons/Left"), 1);
			butRight	= new PanelButton(ObjectLoader.loadGameObject(root, "Buttons/Right"), 1);
			butCross 	= new PanelButton(ObjectLoader.loadGameObject(root, "Buttons/Cross"), 2);
		}

		if (panType.isStats)
		{
			Debug.Log("GuiPanel.initComponents() pt = Stats (todo)...");
			butCross 	= new PanelButton(ObjectLoader.loadGameObject(root, "Buttons/Cross"), 2);
		}
	}

	/// <summary>
	/// Each single flag is true only for its own type, and the combined flags group types for the
	/// sizing, layout and alpha branches. For example, Maintain sets isMaintain and every combined
	/// flag whose name contains Maintain.
	/// </summary>
	private void setPanelTypes(PanelType pt)
	{
		type = pt;
		panType.isAbout		= (pt == PanelType.About);
		panType.isProtect 	= (pt == PanelType.Protect);
		panType.isMaintain	= (pt == PanelType.Maintain);
		panType.isItem 		= (pt == PanelType.Item);
		panType.isStats		= (pt == PanelType.Stats);
		panType.isAboutProtectMaintain	= (pt == PanelType.About | pt == PanelType.Protect | pt == PanelType.Maintain);
		panType.isProtectMaintain		= (pt == PanelType.Protect | pt == PanelType.Maintain);
		panType.isProtectMaintainItem	= (pt == PanelType.Protect | pt == PanelType.Maintain | pt == PanelType.Item);
		panType.isProtectMaintainStats	= (pt == PanelType.Protect | pt == PanelType.Maintain | pt == PanelType.Stats);
		panType.isAboutProtectMaintainStats = (pt == PanelType.About | pt == PanelType.Protect | pt == PanelType.Maintain | pt == PanelType.Stats);
	}

	private void loadPanelText()
	{
		// The count is reset first, so each load fills the lines again from index 0.
		body.clearLines();

		if (treeType == TreeType.Home)
		{
			loadPanelTextHome();

			// Only home and person panels toggle line objects. The car stats panel writes to fixed
			// Body children instead of the line list.
			body.activateLines();
		}
		if (treeType == TreeType.Person)
		{
			loadPanelTextPerson();

			body.activateLines();
		}
		if (treeType == TreeType.Car)
		{
			loadPanelTextCar();
		}
	}

	private void loadPanelTextCar()
	{
		if (panType.isStats)
		{
			head.setTitle("- Car Statistics -");

			// Range and load each show the controller's values at indices 0 and 1, separated by a
			// slash.
			string r = acon.getRange(0) + " / " + acon.getRange(1) + " ft.";
			string l = acon.getLoad(0) + " / " + acon.getLoad(1) + " lbs";
			string c = acon.getCondition().ToString();

			body.name.setText("Yellow Mini");
			body.ranges[0].setText("Range:"); body.ranges[1].setText(r);
			body.loads[0].setText("Load:"); body.loads[1].setText(l);
			body.conditions[0].setText("Condition:"); body.conditions[1].setText(c);

			body.descriptions[0].setText("Pretty agile Taxi Car which makes");
			body.descriptions[1].setText("funny fart noises ocassionally.");
		}
	}

	private void loadPanelTextPerson()
	{
		if (panType.isAbout)
		{
			// Person panels fill text only for About, with the title and lines taken from the
			// current person.
			head.setTitle(pcon.titleText);
			
			foreach (string s in pcon.aboutInfo.lines)
				body.addLine(s);
		}
	}
	
	private void loadPanelTextHome()
	{
		hconCheck();

		if (panType.isAbout)
		{
			head.setTitle(hcon.titleText);

			foreach (string s in hcon.aboutInfo.lines)
				body.addLine(s);
		}

		if (panType.isProtect)
		{
			HomeProtection prot = hcon.protect;
			// Text comes from the selected level, not the applied one. A zero pay amount shows the
			// got lines with presets 3/4. Otherwise the sign picks Upgrade or Reduce, and the get
			// lines show with presets 1/2.
			HomeLevelText lt = HomesMaster.getLevel(prot.select.level).protect;
			HomesPage hp = HomesMaster.protect;

			int payAmount = getPayAmount();

			head.setTitle(hp.titleText);
			body.caps[1].setText(prot.getLevelName());

			if (payAmount == 0)
			{
				body.caps[0].setText("Current level:");
				body.caps[0].setColor(3);
				body.caps[1].setColor(4);

				foreach (string s in lt.got) body.addLine(s);
			}
			else
			{
				if (payAmount > 0) body.caps[0].setText("Upgrade to:");
				if (payAmount < 0) body.caps[0].setText("Reduce to:");
				body.caps[0].setColor(1);
				body.caps[1].setColor(2);

				foreach (string s in lt.get) body.addLine(s);
			}
		}
		if (panType.isMaintain)
		{
			HomeMaintenance maint = hcon.maintain;
			HomeLevelText lt = HomesMaster.getLevel(maint.select.level).maintain;
			HomesPage hp = HomesMaster.maintain;

			int payAmount = getPayAmount();

			// Maintain labels follow the position rather than the cost. Position 0 shows
			// Condition, a nonzero position with zero cost shows About, and otherwise the sign of
			// the position picks Reduce or Upgrade.
			int pos = maint.getPosition();

			head.setTitle(hp.titleText);
			body.caps[1].setText(maint.getLevelName());
			body.caps[2].setText(maint.select.percent + "%");

			if (pos == 0)
			{
				body.caps[0].setText("Condition:");
				body.caps[0].setColor(3);
				body.caps[1].setColor(4);
				body.caps[2].setColor(4);

				foreach (string s in lt.got) body.addLine(s);
			}
			else
			{
				if (payAmount == 0) body.caps[0].setText("About:");
				else
				{
					if (pos < 0) body.caps[0].setText("Reduce to:");
					if (pos > 0) body.caps[0].setText("Upgrade to:");
				}

				body.caps[0].setColor(1);
				body.caps[1].setColor(2);
				body.caps[2].setColor(2);

				foreach (string s in lt.get) body.addLine(s);
			}
		}
	}
	
	private void setFlow(PanelFlow state)
	{
		flow.setState(state, this);
	}
	
	public void setAlphas(float a)
	{
		head.setAlphas(a);
		body.setAlphas(a);
		area.setAlphas(a);

		// Only protect and maintain panels fade the four extra buttons here.
		if (panType.isProtectMaintain)
		{
			butCross.setAlpha(a);
			butLeft.setAlpha(a);
			butGet.setAlpha(a);
			butRight.setAlpha(a);
		}
	}
	
	public void computeSize()
	{
		// Every branch ends in body.setSize(), which clamps to 0.7–12 wide and 0–7 high. About
		// with 5 lines gives h = 3.6, and with 0 lines gives -0.4, which is clamped to 0. Item
		// panels match no branch and keep their current size.
		if (panType.isAbout)
		{
			float w = getTextWidth(1);
			float h = (body.lineCount * 0.8f) - 0.4f;

			body.setSize(w, h);
		}

		if (panType.isProtectMaintain)
		{
			float margin = 0.5f;

			float textWidth = getTextWidth(1);
			// The width is at least 7.5: a text width of 6 gives 7.5, and 10 gives 9.5. The height
			// is at least 4.5: 3 lines give 4.4, raised to 4.5, and 4 lines give 5.2.
			float w = Mathf.Max(textWidth, 8f) - margin;
			float h = Mathf.Max(body.lineCount * 0.8f + 2f, 4.5f);

			body.setSize(w, h);
		}

		if (panType.isStats)
		{
			float margin = 0.5f;
			
			float textWidth = getTextWidth(1);
			float w = Mathf.Max(textWidth, 8f) - margin;
			// The stats height is always 5.6, whatever the text.
			float h = Mathf.Max(5.2f + 0.4f, 2.5f);
			
			body.setSize(w, h);
		}
	}

	/// <summary>
	/// Returns the widest rendered width of the title and the lines (or the two description rows
	/// for stats), starting from 0. Mode 1 measures the full text, not the revealed part.
	/// </summary>
	private float getTextWidth(int textSelect)
	{
		float result = 0f;

		head.title.updateWidth(textSelect, ref result);

		if (panType.isAboutProtectMaintain)
		{
			for (int i = 0; i < body.lineCount; i++)
				body.lines[i].updateWidth(textSelect, ref result);
		}
		if (panType.isStats)
		{
			body.descriptions[0].updateWidth(textSelect, ref result);
			body.descriptions[1].updateWidth(textSelect, ref result);
		}

		return result;
	}

	/// <summary>
	/// All four steps read body.width and body.height, so this must run after the size is set.
	/// </summary>
	public void applyLayout()
	{
		adaptLines();
		adaptShape();
		adaptButtons();
		adaptIcons();
	}

	private void adaptLines()
	{
		body.adaptLines();
	}

	/// <summary>
	/// Lays out the nine area patches as a 3×3 frame: p1–p3 across the top, p4–p6 through the
	/// middle, p7–p9 along the bottom, with p5 filling the body. w2 and h2 place the border patches
	/// half a unit beyond the half size; for example, w = 8 and h = 4 give w2 = 4.5 and h2 = 2.5.
	/// </summary>
	private void adaptShape()
	{
		float w = body.width;
		float w2 = (w * 0.5f) + 0.5f;
		float h = body.height;
		float h2 = (h * 0.5f) + 0.5f;

		if (panType.isAboutProtectMaintain)
		{
			head.symbol.setPos(-w2 + 0.20f, (h2 + 0.35f));
		}
		if (panType.isStats)
		{
			head.symbol.setPos(-w2 + 0.50f, (h2 - 0.05f));
		}

		head.title.setPos(0, h2);
		head.uline.setPos(0f, (h2 - 0.5f));
		if (panType.isAboutProtectMaintain)
		{
			head.uline.setScale(w * 1.50f, 1.10f);
		}
		if (panType.isStats)
		{
			head.uline.setScale(w * 19.25f, 1.25f);
		}

		if (panType.isAboutProtectMaintain)
		{
			area.p2.setRect(0.35f, h2, w - 0.70f, 1);
		}
		if (panType.isStats)
		{
			area.p2.setRect(0, h2, w, 1);
		}

		area.p5.setRect(0f, 0f, w, h);
		area.p8.setRect(0f, -h2, w, 1);

		area.p1.setRect(-w2, h2, 1, 1);
		area.p3.setRect(+w2, h2, 1, 1);
		area.p4.setRect(-w2, 0f, 1, h);
		area.p6.setRect(+w2, 0f, 1, h);
		area.p7.setRect(-w2, -h2, 1, 1);
		area.p9.setRect(+w2, -h2, 1, 1);

		if (panType.isAboutProtectMaintain)
		{
			butSymbol.	setRect(-w2 + 0.20f, h2 + 0.25f, 1, 1);
			// The liner and body buttons are 2 units wider than the body, and the body button is
			// also 2 units taller.
			butLiner.	setRect( 0, h2, w + 2f, 1);
		}
		if (panType.isProtectMaintainStats)
		{
			butCross.	setRect( w2 - 0.25f, h2 - 0.05f, 1, 1);
		}
		if (panType.isAboutProtectMaintainStats)
		{
			butBody.	setRect( 0, 0, w + 2f, h + 2f);
		}
	}
	
	private void adaptButtons()
	{
		float px;
		float ph;

		float w = body.width;
		float h = body.height;

		// Get sits at the centre and Left and Right at the body's side edges, all 0.3 below the
		// bottom half-height. For example, h = 4.5 gives ph = 2.55. The label reads "Pay N" for a
		// positive amount, "Get N" for a negative one, and "Ok" for zero.
		if (panType.isProtectMaintain)
		{
			px = w * 0.50f;
			ph = h * 0.50f + 0.3f;

			butGet.		setRect( 0, -ph, 1, 1);
			butLeft.	setRect(-px, -ph, 1, 1);
			butRight.	setRect( px, -ph, 1, 1);

			if (panType.isProtectMaintain)
			{
				string text = "Ok";

				int result = getPayAmount();

				if (result < 0) text = "Get " + Mathf.Abs(result);
				if (result > 0) text = "Pay " + Mathf.Abs(result);

				butGet.setText(text, 1);
			}
		}
	}

	/// <summary>
	/// The stars show the selected level: level 0 shows only star0, and level n shows star1 to
	/// starN. Protect lays them in a row 0.8 apart from x = 1.6. Maintain clusters them at x = 3.3:
	/// one star at 0.6, two side by side at 0.5, or three at 0.4 with the third raised. Above level
	/// 3, maintain sets no positions.
	/// </summary>
	private void adaptIcons()
	{
		float px, py;

		if (panType.isProtect)
		{
			hconCheck();
			
			px = 1.6f;
			py = (body.height * 0.50f) - 0.7f;

			int level = hcon.protect.select.level;
			body.star0.go.SetActive(level == 0);
			body.star0.setPos(px, py);
			body.star1.go.SetActive(level >= 1);
			body.star1.setPos(px, py);
			body.star2.go.SetActive(level >= 2);
			body.star2.setPos(px + 0.8f, py);
			body.star3.go.SetActive(level >= 3);
			body.star3.setPos(px + 1.6f, py);
		}
		if (panType.isMaintain)
		{
			hconCheck();
			
			px = 3.3f;
			py = (body.height * 0.50f) - 0.7f;

			int level = hcon.maintain.select.level;
			body.star0.go.SetActive(level == 0);
			body.star0.setPos(px, py);
			body.star1.go.SetActive(level >= 1);
			body.star2.go.SetActive(level >= 2);
			body.star3.go.SetActive(level >= 3);

			if (level == 1) body.star1.setRect(px, py, 0.6f, 0.6f);
			if (level == 2)
			{
				body.star1.setRect(px - 0.3f, py, 0.5f, 0.5f);
				body.star2.setRect(px + 0.3f, py, 0.5f, 0.5f);
			}
			if (level == 3)
			{
				body.star1.setRect(px - 0.25f, py - 0.16f, 0.4f, 0.4f);
				body.star2.setRect(px + 0.25f, py - 0.16f, 0.4f, 0.4f);
				body.star3.setRect(px, py + 0.24f, 0.4f, 0.4f);
			}
		}
	}
	
	private int getPayAmount()
	{
		hconCheck();

		// The cost is truncated to int. Positive values are read as paying, negative as getting
		// back, and zero as no change, both by the labels and by gotLevel().
		return (int)hcon.getLevelLeapCosts(type);
	}
	
	public bool gotLevel()
	{
		return (getPayAmount() == 0);
	}
}

[System.Serializable]

public class PanelArea
{
	/// <summary>
	/// Loaded from Area/P1 to Area/P9 and positioned by GuiPanel.adaptShape().
	/// </summary>
	public PanelPatch p1;
	public PanelPatch p2;
	public PanelPatch p3;
	public PanelPatch p4;
	public PanelPatch p5;
	public PanelPatch p6;
	public PanelPatch p7;
	public PanelPatch p8;
	public PanelPatch p9;
	
	public PanelArea(Transform root)
	{
		string prefix = "Area";
		p1 = new PanelPatch(ObjectLoader.loadGameObject(root, prefix + "/P1"));
		p2 = new PanelPatch(ObjectLoader.loadGameObject(root, prefix + "/P2"));
		p3 = new PanelPatch(ObjectLoader.loadGameObject(root, prefix + "/P3"));
		p4 = new PanelPatch(ObjectLoader.loadGameObject(root, prefix + "/P4"));
		p5 = new PanelPatch(ObjectLoader.loadGameObject(root, prefix + "/P5"));
		p6 = new PanelPatch(ObjectLoader.loadGameObject(root, prefix + "/P6"));
		p7 = new PanelPatch(ObjectLoader.loadGameObject(root, prefix + "/P7"));
		p8 = new PanelPatch(ObjectLoader.loadGameObject(root, prefix + "/P8"));
		p9 = new PanelPatch(ObjectLoader.loadGameObject(root, prefix + "/P9"));
	}
	
	public void setAlphas(float a)
	{
		p1.setAlpha(a);
		p2.setAlpha(a);
		p3.setAlpha(a);
		p4.setAlpha(a);
		p5.setAlpha(a);
		p6.setAlpha(a);
		p7.setAlpha(a);
		p8.setAlpha(a);
		p9.setAlpha(a);
	}
}

public class PanelHead
{
	public PanelSymbol symbol;
	public PanelLiner	title;
	public PanelSprite	uline;
	
	public PanelHead(Transform root)
	{
		symbol = new PanelSymbol(ObjectLoader.loadGameObject(root, "Head/Symbol"));
		title = new PanelLiner(ObjectLoader.loadGameObject(root, "Head/Title"), 0);
		uline = new PanelSprite(ObjectLoader.loadGameObject(root, "Head/UnderLine"));
	}
	
	public void setTitle(string text)
	{
		title.setText(text);
	}
	
	/// <summary>
	/// Fades the symbol and title. The underline is not touched here.
	/// </summary>
	public void setAlphas(float a)
	{
		symbol.setAlpha(a);
		title.setAlpha(a);
	}
}

public class PanelBody
{
	public int lineCount;

	public PanelLiner[] 	caps;
	public PanelLiner[] 	lines;
	public PanelSprite[] 	items;
	
	/// <summary>
	/// After setSize(), width stays within wmin..wmax and height within hmin..hmax.
	/// </summary>
	public float 	width;
	public float	wmin;
	public float	wmax;
	
	public float	height;
	public float	hmin;
	public float	hmax;

	public GameObject linesGo;
	public GameObject capsGo;
	public GameObject bodyGo;

	public PanelSymbol star0;
	public PanelSymbol star1;
	public PanelSymbol star2;
	public PanelSymbol star3;

	public PanelLiner name;
	public PanelLiner[] ranges;
	public PanelLiner[] loads;
	public PanelLiner[] conditions;
	public PanelLiner[] descriptions;

	private GuiPanel panel;
	private PanelTypes panType;
	
	public PanelBody(GuiPanel gp, Transform root, string linesName, string capsName)
	{
		Debug.Log("PanelBody() gp = " + gp + " root = " + root);

		// init() runs first because the branches below need panType from the panel.
		init(gp);

		if (panType.isAbout)
		{
			linesGo = ObjectLoader.loadGameObject(root, linesName);
			lines = ObjectLoader.loadLiners(ObjectLoader.loadGameObjects(linesGo.transform));
		}
		if (panType.isProtectMaintain)
		{
			linesGo = ObjectLoader.loadGameObject(root, linesName);
			lines = ObjectLoader.loadLiners(ObjectLoader.loadGameObjects(linesGo.transform));

			capsGo = ObjectLoader.loadGameObject(root, capsName);
			caps = ObjectLoader.loadLiners(ObjectLoader.loadGameObjects(capsGo.transform));

			star0 = new PanelSymbol(ObjectLoader.loadGameObject(root, "Icons/Star0"));
			star1 = new PanelSymbol(ObjectLoader.loadGameObject(root, "Icons/Star1"));
			star2 = new PanelSymbol(ObjectLoader.loadGameObject(root, "Icons/Star2"));
			star3 = new PanelSymbol(ObjectLoader.loadGameObject(root, "Icons/Star3"));
		}
		if (panType.isItem)
		{
			linesGo = ObjectLoader.loadGameObject(root, linesName);
			lines = ObjectLoader.loadLiners(ObjectLoader.loadGameObjects(linesGo.transform));
			
			capsGo = ObjectLoader.loadGameObject(root, capsName);
			caps = ObjectLoader.loadLiners(ObjectLoader.loadGameObjects(capsGo.transform));

			GameObject[] gos = ObjectLoader.loadGameObjects(root, "Items");
			items = ObjectLoader.loadSprites(gos);
		}
		if (panType.isStats)
		{
			bodyGo = ObjectLoader.loadGameObject(root, "Body");
			Debug.Log("bodyGo = " + bodyGo);
		
			// Takes the first object named Name. The Range, Load, Condition and Description arrays
			// are used as a label at 0 and a value at 1.
			name = ObjectLoader.loadLiners(ObjectLoader.loadGameObjects(bodyGo.transform, "Name"))[0];

			ranges 			= ObjectLoader.loadLiners(ObjectLoader.loadGameObjects(bodyGo.transform, "Range"));
			loads 			= ObjectLoader.loadLiners(ObjectLoader.loadGameObjects(bodyGo.transform, "Load"));
			conditions 		= ObjectLoader.loadLiners(ObjectLoader.loadGameObjects(bodyGo.transform, "Condition"));
			descriptions 	= ObjectLoader.loadLiners(ObjectLoader.loadGameObjects(bodyGo.transform, "Description"));
		}
	}

	public void init(GuiPanel gp)
	{
		panel = gp;
		panType = gp.panType;

		wmin = 0.7f;
		hmin = 0f;
		wmax = 12f;
		hmax = 7f;

		clearLines();
	}

	public void clearLines()
	{
		lineCount = 0;
	}
	
	public void showTexts(int mode)
	{
		if (panType.isAboutProtectMaintain)
		{
			for (int i = 0; i < lineCount; i++)
				lines[i].showText(mode);
		}
	}
	
	/// <summary>
	/// Lines beyond the loaded capacity are dropped silently. With 6 liner children, adding 8 lines
	/// leaves lineCount at 6.
	/// </summary>
	public void addLine(string text)
	{
		if (panType.isAboutProtectMaintain)
		{
			int 		i = lineCount;
			if (i < lines.Length)
			{
				lines[i].setText(text);
				lineCount++;
			}
		}
	}
	
	public void setTyping(float amount, float aim, float speed, bool on)
	{
		// Only the lines that hold text get a typing tween.
		if (panType.isAboutProtectMaintain)
		{
			for (int i = 0; i < lineCount; i++)
				lines[i].amount.set(amount, aim, speed, on);
		}
	}
	
	public void moveTyping(float dt)
	{
		if (panType.isAboutProtectMaintain)
		{
			for (int i = 0; i < lineCount; i++)
				lines[i].amount.move(dt);
		}
	}

	public bool isTyping()
	{
		bool done = false;

		if (panType.isAboutProtectMaintain)
		{
			done = lineCount > 0;

			// Each reached() line clears the flag, so this is true only while every line is still
			// short of its aim. One finished line ends the typing phase for all of them, and with
			// zero lines there is nothing to type.
			for (int i = 0; i < lineCount; i++)
				done &= !(lines[i].amount.reached());
		}

		return done;
	}

	public void setAlphas(float a)
	{
		if (panType.isAboutProtectMaintain)
		{
			// Only the lines that hold text are faded, but every caption is.
			for (int i = 0; i < lineCount; i++)
				lines[i].setAlpha(a);

			if (panType.isProtectMaintain)
			{
				for (int i = 0; i < caps.Length; i++)
					caps[i].setAlpha(a);

				star0.setAlpha(a);
				star1.setAlpha(a);
				star2.setAlpha(a);
				star3.setAlpha(a);
			}
		}

		if (panType.isStats)
		{
			name.setAlpha(a);
			
			ranges[0].setAlpha(a);
			loads[0].setAlpha(a);
			conditions[0].setAlpha(a);
			descriptions[0].setAlpha(a);

			ranges[1].setAlpha(a);
			loads[1].setAlpha(a);
			conditions[1].setAlpha(a);
			descriptions[1].setAlpha(a);
		}
	}

	public void setSize(float w, float h)
	{
		// For example, (15, -0.4) is stored as (12, 0).
		width 	= Mathf.Clamp(w, wmin, wmax);
		height 	= Mathf.Clamp(h, hmin, hmax);
	}
	
	public void showCaption(int mode)
	{
		if (panType.isProtectMaintain)
		{
			foreach (PanelLiner cap in caps)
				cap.showText(mode);
		}

		if (panType.isStats)
		{
			name.showText(mode);

			for (int i = 0; i < 2; i++)
			{
				ranges[i].showText(mode);
				loads[i].showText(mode);
				conditions[i].showText(mode);
				descriptions[i].showText(mode);
			}
		}
	}
	
	/// <summary>
	/// Deactivates every liner from index lineCount upward.
	/// </summary>
	public void activateLines()
	{
		// only show set lines for active panel
		for (int i = 0; i < lines.Length; i++)
			lines[i].go.SetActive(i < lineCount);
	}

	public void adaptLines()
	{
		// The local height is the line step and hides the body-size field, so the field is read as
		// this.height.
		PanelTypes panType = panel.panType;

		float height = 0f;
		float content = 0f;
		float y = 0f;

		if (panType.isAbout)
		{
			height = 0.80f;
			// Lines stack downward from content. About with 5 lines starts at 5 × 0.4 - 0.8 = 1.2,
			// placing the lines at 1.2, 0.4, -0.4, -1.2 and -2.0.
			content = (lineCount * height * 0.5f) - 0.8f;
		}
		if (panType.isProtect)
		{
			height = 0.70f;
			content = (lineCount * height * 0.5f) - 0.4f;
			// The caption row sits 0.75 below the body's top half-height.
			y = (this.height * 0.50f) - 0.75f;

			caps[0].setPos(-0.90f, 			y);
			caps[1].setPos( 0.10f, 			y);
		}
		if (panType.isMaintain)
		{
			height = 0.70f;
			content = (lineCount * height * 0.5f) - 0.6f;
			y = (this.height * 0.50f) - 0.75f;
			
			caps[0].setPos(-0.90f, 			y);
			caps[1].setPos( 0.10f, 			y);
			caps[2].setPos( 1.80f, 			y);
		}
		
		if (panType.isAboutProtectMaintain)
		{
			for (int i = 0; i < lineCount; i++)
			{
				lines[i].setPos(0f, content);
				content -= height;
			}
		}
	}
}

[System.Serializable]

public class PanelLiner
{
	/// <summary>
	/// Each text line has its main mesh on the object and a second mesh on its "shadow" child.
	/// textFull holds the whole string and amount sets how much of it is revealed.
	/// </summary>
	public int					id;
	public bool 				alive;
	public GameObject			go;
	public string 				textFull;
	public string 				textShown;
	public TextMesh				tmesh0;
	public TextMesh				tmesh1;
	public Color 				color0;
	public Color 				color1;
	public PanelTween 			amount 		= new PanelTween();
	
	public PanelLiner(GameObject gob, int idx)
	{
		id = idx;
		alive = false;

		go = gob;
				
		tmesh1 		= go.GetComponent<TextMesh>();
		tmesh0 		= go.transform.Find("shadow").gameObject.GetComponent<TextMesh>();

		// These base colours keep the alpha that setAlpha() scales.
		color1 = tmesh1.color;
		color0 = tmesh0.color;

		amount.set(0f, 0f, 0f, false);
	}
	
	public void setText(string text)
	{
		textFull = text;
	}

	public void setColor(int i)
	{
		// Presets 0 to 4 set the shadow colour (color0) and main colour (color1). Any other value
		// just reapplies the current colours.
		if (i == 0)
		{
			color0 = new Color32(131,   0, 255, 255);
			color1 = new Color32(255, 255, 255, 192);
		}
		if (i == 1)
		{
			color0 = new Color32(  0, 116, 255, 255);
			color1 = new Color32(255, 255, 255, 192);
		}
		if (i == 2)
		{
			color0 = new Color32(  0, 116, 255, 255);
			color1 = new Color32(255, 255, 255, 212);

		}
		if (i == 3)
		{
			color0 = new Color32(255, 135,   0, 255);
			color1 = new Color32(255, 255, 255, 220);
		}
		if (i == 4)
		{
			color0 = new Color32(255, 170,   0, 255);
			color1 = new Color32(255, 255, 255, 255);
		}

		tmesh0.color = color0;
		tmesh1.color = color1;
	}

	public void showText(int mode)
	{
		if (mode <= 0)
		{
			tmesh0.text = string.Empty;
			tmesh1.text = string.Empty;
		}
		
		if (mode == 1)
		{
			// A 20-character text at amount 0.37 shows (int)7.4 = 7 characters.
			int maxLen = (int)(textFull.Length * amount.value);
			textShown = textFull.Substring(0, maxLen);
			
			tmesh0.text = textShown;
			tmesh1.text = textShown;
		}
				
		if (mode >= 2)
		{
			tmesh0.text = textFull;
			tmesh1.text = textFull;
		}
	}

	public void setPos(float px, float py)
	{
		go.transform.localPosition = new Vector3(px, py, go.transform.localPosition.z);
	}
	
	public void setAlpha(float a)
	{
		// Keeps each mesh's current RGB and sets its alpha to the base alpha times a. For example,
		// 192/255 ≈ 0.75 at a = 0.5 gives about 0.38.
		Color c0 = tmesh0.color;
		tmesh0.color = new Color(c0.r, c0.g, c0.b, (color0.a * a));

		Color c1 = tmesh1.color;
		tmesh1.color = new Color(c1.r, c1.g, c1.b, (color1.a * a));
	}
	
	public void updateWidth(int textSelect, ref float width)
	{
		// The shadow mesh is borrowed for measuring: its text is swapped in, its renderer width is
		// taken, then its text is restored from the main mesh. The width passed by ref only grows.
		if (textSelect <= 1) tmesh0.text = textFull;
		if (textSelect >= 2) tmesh0.text = textShown;
		
		width = Mathf.Max(width, tmesh0.GetComponent<Renderer>().bounds.size.x);
		
		tmesh0.text = tmesh1.text;
	}
}

[System.Serializable]

public class PanelTweens
{
	public PanelTween alpha 		= new PanelTween();
	public PanelTween width 		= new PanelTween();
	public PanelTween height 		= new PanelTween();
}

[System.Serializable]

public class PanelTween
{
	/// <summary>
	/// Callers read this flag before calling move(); move() itself does not check it.
	/// </summary>
	public bool on;
	public float value;
	public float start;
	public float aim;
	public float speed;
	
	public PanelTween()
	{
	}
	
	public void set(float v1, float v2, float speed, bool on)
	{
		this.on = on;
		// value and start are both set to v1, so reached() judges direction from this starting
		// point.
		value = v1;
		start = v1;
		aim = v2;
		this.speed = speed;
	}
	
	public void move(float dt)
	{
		// MoveTowards() never overshoots the aim, and speed is in units per second. Speed 2 with
		// dt = 0.02 moves 0.04.
		value = Mathf.MoveTowards(value, aim, speed * dt);
	}
	
	public bool reached()
	{
		// A rising tween counts as done at or above the aim, a falling one at or below it. When
		// start equals aim, it counts as reached at once.
		if (start <= aim)
		{
			return (value >= aim);
		}
		else
		{
			return (value <= aim);
		}
	}
}
