/*
 * Builds and drives a vehicle game's screen overlay from child GameObjects found by path. Bubble
 * types wrap patch sprites and text meshes: they lay out nine-slice panels around a content size
 * and fade them by scaling each part's original alpha. A tween reveals a line's text one character
 * at a time. GuiController must have start() called before its per-frame methods, because start()
 * sets the dialog reference and the speedometer camera. Each frame it raycasts mouse or touch
 * pointers through the GUI camera into AutoActions flags, then updates icons and gauges from the
 * car state.
 */
using UnityEngine;
using System;

/////////////////////////////////////////////////

[Serializable]
public class BubbleArea6: BubbleComponent {
	/// <summary>
	/// Holds the collider object that is stretched over the whole panel in resize.
	/// </summary>
	public BubblePushon pushon;
	public BubblePatch p1, p2, p3, p7, p8, p9;
	
	/// <summary>
	/// Each part is resolved by the path goname plus a child name under root, so the prefab must
	/// contain PushOn, p1, p2, p3, p7, p8 and p9 children.
	/// </summary>
	public BubbleArea6(Transform root, string goname) {
		init(root, goname);
		pushon = new BubblePushon(root, goname +"/PushOn");
		p1 = new BubblePatch(root, goname +"/p1");
		p2 = new BubblePatch(root, goname +"/p2");
		p3 = new BubblePatch(root, goname +"/p3");		
		p7 = new BubblePatch(root, goname +"/p7");
		p8 = new BubblePatch(root, goname +"/p8");
		p9 = new BubblePatch(root, goname +"/p9");
	}
	
	/// <summary>
	/// Only the top and bottom rows exist here, so only those six patches are faded.
	/// </summary>
	public void setAlphas(float a) {
		p1.setAlpha(a);
		p2.setAlpha(a);
		p3.setAlpha(a);
		
		p7.setAlpha(a);
		p8.setAlpha(a);
		p9.setAlpha(a);
	}
	
	/// <summary>
	/// Lays a one-unit frame around a w by h interior centred on the origin. For size (4, 2): px =
	/// 2.5 and py = 1.5, so p1 sits at (-2.5, 1.5) as a 1x1 corner and p2 at (0, 1.5) is 4 wide.
	/// PushOn is then scaled to 6 by 4, covering the interior and the frame.
	/// </summary>
	public void resize(Vector2 size) {
		float w = size.x;
		// Half the width plus half a unit is where a one-unit-wide piece must be centred so that
		// it just touches the interior's edge.
		float px = w * 0.5f + 0.5f;
		float h = size.y;
		float py = h * 0.5f + 0.5f;
		
		p1.setRect(-px, py, 1, 1);
		p2.setRect(0, py, w, 1);
		p3.setRect(px, py, 1, 1);

		p7.setRect(-px, -py, 1, 1);
		p8.setRect(0, -py, w, 1);
		p9.setRect(px, -py, 1, 1);

		pushon.setRect(0, 0, w+2, h+2);
	}
}
		
[Serializable]
public class BubbleArea9: BubbleComponent {
	public BubblePushon pushon;
	public BubblePatch p1, p2, p3, p4, p5, p6, p7, p8, p9;
	
	/// <summary>
	/// Same path rules as BubbleArea6, with three extra middle-row patches p4, p5 and p6.
	/// </summary>
	public BubbleArea9(Transform root, string goname) {
		init(root, goname);
		pushon = new BubblePushon(root, goname +"/PushOn");
		p1 = new BubblePatch(root, goname +"/p1");
		p2 = new BubblePatch(root, goname +"/p2");
		p3 = new BubblePatch(root, goname +"/p3");
		p4 = new BubblePatch(root, goname +"/p4");
		p5 = new BubblePatch(root, goname +"/p5");
		p6 = new BubblePatch(root, goname +"/p6");
		p7 = new BubblePatch(root, goname +"/p7");
		p8 = new BubblePatch(root, goname +"/p8");
		p9 = new BubblePatch(root, goname +"/p9");
	}
	
	public void setAlphas(float a) {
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
	
	/// <summary>
	/// Same frame layout as BubbleArea6, plus a middle row. For size (4, 2): p4 and p6 are 1 by 2
	/// at x = -2.5 and 2.5, and p5 fills the 4 by 2 interior at the origin.
	/// </summary>
	public void resize(Vector2 size) {
		float w = size.x;
		float px = w * 0.5f + 0.5f;
		float h = size.y;
		float py = h * 0.5f + 0.5f;
		
		p1.setRect(-px, py, 1, 1);
		p2.setRect(0, py, w, 1);
		p3.setRect(px, py, 1, 1);

		p4.setRect(-px, 0, 1, h);
		p5.setRect(0, 0, w, h);
		p6.setRect(px, 0, 1, h);
		
		p7.setRect(-px, -py, 1, 1);
		p8.setRect(0, -py, w, 1);
		p9.setRect(px, -py, 1, 1);

		pushon.setRect(0, 0, w+2, h+2);
	}
}
		
[Serializable]
public class BubblePushon: BubbleComponent {
	public BoxCollider boxC;
	
	/// <summary>
	/// The BoxCollider is looked up on the loaded PushOn object itself, not on a child.
	/// </summary>
	public BubblePushon(Transform root, string goname) {
		init(root, goname);
		boxC = go.GetComponent<BoxCollider>();
	}
}

[Serializable]
public class BubbleButton: BubbleComponent{
	public CapsuleCollider	capsC;
	public TextMesh			tmesh;
	public Color			color;
	public string			text;
	public BubblePatch p1, p2, p3, p7, p8, p9;
	
	/// <summary>
	/// Wraps an already existing button object instead of calling init. The text's colour at
	/// construction is kept as the base that setAlpha scales from.
	/// </summary>
	public BubbleButton(GameObject go) {
		this.go = go;
		capsC = go.GetComponent<CapsuleCollider>();
		
		GameObject t = ObjectLoader.loadGameObject(go.transform, "Text");
		tmesh = t.GetComponent<TextMesh>();
		color = tmesh.color;
		
		p1 = new BubblePatch(go.transform, "p1");
		p2 = new BubblePatch(go.transform, "p2");
		p3 = new BubblePatch(go.transform, "p3");
		p7 = new BubblePatch(go.transform, "p7");
		p8 = new BubblePatch(go.transform, "p8");
		p9 = new BubblePatch(go.transform, "p9");
	}
	
	public void setText(string text) {
		this.text = text;
		tmesh.text = text;
	}
	
	/// <summary>
	/// Sizes the two patch rows to the rendered text width. For w = 2: px = 1.25, so the 0.5-wide
	/// end caps span 1.0 to 1.5 on each side, and py = 0.16 places the 0.4-tall rows so that they
	/// overlap by 0.08 around the middle. The capsule height grows with the text, one unit longer
	/// than it.
	/// </summary>
	public void resize() {
		float w = tmesh.GetComponent<Renderer>().bounds.size.x;
		float tx = .4f;
		
		
		float sy = tx; //p...-height
		float sx = w; //width
		float py = sy * .4f;
		float px = sx * .5f + .25f; 
		p1.setRect(-px, py, .5f , sy);
		p2.setRect(0f,  py, sx, sy);
		p3.setRect(px,  py, .5f , sy);
		
		p7.setRect(-px, -py, .5f , sy);
		p8.setRect(0f,  -py, sx, sy);
		p9.setRect(px,  -py, .5f , sy);
		
		capsC.height = (w + 1);
	}

	/// <summary>
	/// Alpha is always the stored base alpha times a, so repeated calls do not compound. With a
	/// base of 0.8 and a = 0.5, the text gets 0.4.
	/// </summary>
	public void setAlpha(float a) {
		p1.setAlpha(a);
		p2.setAlpha(a);
		p3.setAlpha(a);
		p7.setAlpha(a);
		p8.setAlpha(a);
		p9.setAlpha(a);
		
		Color c = tmesh.color;
		tmesh.color = new Color(c.r, c.g, c.b, color.a * a);
	}
	
	/// <summary>
	/// Keeps a running maximum in the caller's variable, so calling this on several items yields
	/// the widest of them.
	/// </summary>
	public void updateWidth(ref float width) {
		width = Mathf.Max(width, tmesh.GetComponent<Renderer>().bounds.size.x);
	}
}
		
[Serializable]
public class BubbleHead: BubbleComponent {
	public GameObject sym0;
	public GameObject sym1;
	public SpriteRenderer sren0;
	public SpriteRenderer sren1;
	public Color color0;
	public Color color1;
	
	/// <summary>
	/// The shadow is looked up as a child of Symbol. Both start colours are stored so that setAlpha
	/// can scale from them.
	/// </summary>
	public BubbleHead(Transform root, string goname) {
		init(root, goname);
		
		sym1 = ObjectLoader.loadGameObject(go.transform, "Symbol");
		sym0 = ObjectLoader.loadGameObject(go.transform, "Symbol/shadow");
		
		sren1 = sym1.GetComponent<SpriteRenderer>();
		color1 = sren1.color;
		
		sren0 = sym0.GetComponent<SpriteRenderer>();
		color0 = sren0.color;
	}
	
	public void setAlpha(float a) {
		Color c0 = sren0.color;
		sren0.color = new Color(c0.r, c0.g, c0.b, color0.a * a);
		
		Color c1 = sren1.color;
		sren1.color = new Color(c1.r, c1.g, c1.b, color1.a * a);
	}
}

[Serializable]
public class BubbleLine: BubbleComponent {
	public TextMesh tmesh0, tmesh1;	//0-shadow,1-text
	public Color color0, color1;
	public string text;
	/// <summary>
	/// Its value, from 0 to 1, is the fraction of text that showText reveals.
	/// </summary>
	public BubbleTween tween = new BubbleTween();
	
	public BubbleLine(GameObject go) {
		this.go = go;
		tmesh0 = go.transform.Find("shadow").gameObject.GetComponent<TextMesh>();
		tmesh1 = go.GetComponent<TextMesh>();
		color0 = tmesh0.color;
		color1 = tmesh1.color;
		
		// Value and aim both 1 with the tween off, so the full text shows until the tween is reset
		// with a lower start.
		tween.set(1,1,1, false);
	}
	
	public void setAlpha(float a) {
		Color c0 = tmesh0.color;
		tmesh0.color = new Color(c0.r, c0.g, c0.b, color0.a * a);
		
		Color c1 = tmesh1.color;
		tmesh1.color = new Color(c1.r, c1.g, c1.b, color1.a * a);
	}
	
	public void updateWidth(ref float width) {
		width = Mathf.Max(width, getWidth());
	}
	
	
	/// <summary>
	/// Measures the full text by putting it briefly into the shadow mesh. The shadow then gets back
	/// whatever the front mesh shows, which may be only a typed prefix.
	/// </summary>
	public float getWidth() {
		tmesh0.text = text;
		float w = tmesh0.GetComponent<Renderer>().bounds.size.x;
		tmesh0.text = tmesh1.text;
		return w;
	}
	
	public void setText(string t) {
		text = t;
		showText();
	}
	
	public void showText() {
		// The cast truncates. For a 10-character text with tween value 0.37, n is 3 and "abc" of
		// "abcdefghij" is shown. The clamp keeps n within 0 to Length, so Substring cannot go out
		// of range.
		int n = (int)(text.Length * Mathf.Clamp01(tween.value));
		string t = text.Substring(0, n);
		tmesh0.text = t;
		tmesh1.text = t;
	}
	
	/// <summary>
	/// Advances only while the tween is on. Once moveUntilReached turns it off, the text stays as
	/// it is until the tween is set again.
	/// </summary>
	public void animateTyping(float dt) {
		if (tween.on) {
			tween.moveUntilReached(dt);
			showText();
		}
	}
}

[Serializable]
public class BubblePatch: BubbleComponent {
	public SpriteRenderer sren;
	public Color color;
	
	/// <summary>
	/// The renderer's colour at load time becomes the base alpha for setAlpha.
	/// </summary>
	public BubblePatch(Transform root, string goname) {
		init(root, goname);
		sren = go.GetComponent<SpriteRenderer>();
		color = sren.color;
	}
	
	public void setAlpha(float a) {
		Color c = sren.color;
		sren.color = new Color(c.r, c.g, c.b, color.a * a);
	}
}
		
[Serializable]
public class BubbleComponent {
	public GameObject go;
	
	public BubbleComponent() {}
	
	/// <summary>
	/// Resolves goname as a path under root through ObjectLoader. Subclasses that take a GameObject
	/// directly skip this and assign go themselves.
	/// </summary>
	public void init(Transform root, string goname) {
		go = ObjectLoader.loadGameObject(root, goname);
	}
	
	public void setPosX(float px) {
		go.transform.localPosition = new Vector3(px, go.transform.localPosition.y, go.transform.localPosition.z);
	}
	
	public void setPosY(float py) {
		go.transform.localPosition = new Vector3(go.transform.localPosition.x, py, go.transform.localPosition.z);
	}
	
	public void setPos(float px, float py) {
		go.transform.localPosition = new Vector3(px, py, go.transform.localPosition.z);
	}
	
	public void setScale(float sx, float sy) {
		go.transform.localScale = new Vector3(sx, sy, go.transform.localScale.z);
	}
	
	/// <summary>
	/// Position and scale are both local. Scale doubles as the patch's size, so a 1x1 sprite set to
	/// (w, 1) covers w units.
	/// </summary>
	public void setRect(float px, float py, float sx, float sy) {
		go.transform.localPosition = new Vector3(px, py, go.transform.localPosition.z);
		go.transform.localScale = new Vector3(sx, sy, go.transform.localScale.z);
	}
}

[Serializable]
public class BubbleTween {
	public bool on;
	public float value, start, aim, speed;

	public BubbleTween() {}
	
	/// <summary>
	/// Start is recorded so that reached() knows which way the tween runs. Passing on = false
	/// prepares values without animating.
	/// </summary>
	public void set(float v1, float v2, float speed, bool on) {
		this.on = on;
		value = v1;
		start = v1;
		aim = v2;
		this.speed = speed;
	}
	
	/// <summary>
	/// Unlike moveUntilReached, this never turns the tween off.
	/// </summary>
	public void move(float dt) {
		value = Mathf.MoveTowards(value, aim, speed * dt);
	}
	
	public void moveUntilReached(float dt) {
		// MoveTowards never overshoots, so value lands exactly on aim. For set(0, 1, 2, true) with
		// dt = 0.1, each step adds 0.2, and the fifth step reaches 1 and sets on to false.
		value = Mathf.MoveTowards(value, aim, speed * dt);
		if (reached()) {
			on = false;
		}
	}
	
	/// <summary>
	/// When start equals aim, the first branch applies and the tween counts as reached once value
	/// is at or above aim.
	/// </summary>
	public bool reached() {
		if (start <= aim) {
			return value >= aim;
		} else{
			return value <= aim;
		}
	}
}

///////////////////////////////////////////////////////////

public class GuiController: MonoBehaviour {
	public Camera guiCamera, mainCamera;
	public GameObject iconCenter, iconObjectGo;
	public SpriteRenderer iconObjectSym;
	public GameObject[] adaptItems;
	public GameObject CarMenuCanvas;
	public GuiSprites sprites = new GuiSprites();
	public GuiTachometer tachometer = new GuiTachometer();
	public GuiSpeedometer speedometer = new GuiSpeedometer();
	public GuiFuelometer fuelometer = new GuiFuelometer();
	GuiDialogs gd;
	/// <summary>
	/// Static, so any code can disable icon and steering input. Speedometer drags and Present or
	/// Car touches are still processed while it is false.
	/// </summary>
	public static bool HandleInputs = true;

	/// <summary>
	/// Lower-case, so Unity does not call it by itself. It must run before updateInputs, which
	/// reads gd, and before any speedometer drag, which needs guiCam.
	/// </summary>
	public void start() {
		gd = GetComponent<GuiDialogs>();

		speedometer.initialize(guiCamera);
		adaptItemsToScreenRatio();
		
		ObjectMaster.init(this, .25f);

		// Game-Objects related to Homes
		HomesMaster.init();
		
		// Game-Objects related to Persons
		PersonsMaster.init();
		
		CarsMaster.init();

		ChatMaster.init();
		ChatBook.debug = false;

		HandleInputs = true;
	}
	
	public void clearMotions() {
		// Infinity marks the aim needle as unset, and updateSpeedInGui then parks that needle at
		// the world origin.
		speedometer.speedAim = Mathf.Infinity;
	}
	
	public void updateFrame(AutoActions aa, Auto auto) {
		updateIcons(aa, auto.ac);
		tachometer.updateInGui(auto.ac);
		speedometer.updateInGui();
		fuelometer.updateToGui(auto.ac);
	}

	public void updateInputs(AutoActions actions) {
		// No pointer input reaches the car while the dialog book is open.
		if (gd.book.state != DiaBook.Closed) {
			return;
		}

		// Mouse and touch are exclusive. With touch support, up to two touches are read, and
		// touches in the Ended or Canceled phase set neither down nor hold.
		bool touchables = Game.Controls.touchSupport;

		if (!touchables)
		{
			bool down = Input.GetMouseButtonDown(0);
			bool hold = Input.GetMouseButton(0);
			Vector3 spos = Input.mousePosition;

			addInputs_onePointer(actions, down, hold, spos);
		}

		if (touchables)
		{
			int N = Mathf.Clamp(Input.touchCount, 0, 2);
			for (int i = 0; i < N; i++)
			{
				Touch touch = Input.touches[i];
				bool down = (touch.phase == TouchPhase.Began);
				bool hold = (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved);
				Vector3 spos = touch.position;

				addInputs_onePointer(actions, down, hold, spos);
			}
		}
	}

	/// <summary>
	/// Arrows brighten while pressed. A ring also stays lit while its device state is on, such as
	/// cruise, headlights or engine, even without a held key.
	/// </summary>
	void updateIcons(AutoActions aa, AutoController ac) {
		Color faded = new Color(1, 1, 1, 0.4f);
		Color strong = new Color(1, 1, 1, 1.0f);
		
		sprites.arrowLt.color = (aa.arrowL.down) ? strong : faded;
		sprites.arrowRt.color = (aa.arrowR.down) ? strong : faded;
		sprites.arrowUp.color = (aa.arrowU.down) ? strong : faded;
		sprites.arrowDn.color = (aa.arrowD.down) ? strong : faded;

		sprites.ringA.enabled = aa.keyA.hold | ac.devs.autoCruise;
		sprites.ringN.enabled = aa.keyN.hold;
		sprites.ringL.enabled = aa.keyL.hold | ac.devs.lights.headLightOn;
		sprites.ringR.enabled = aa.keyR.hold;
		sprites.ringC.enabled = aa.keyC.hold;
		sprites.ringD.enabled = aa.keyD.hold;
		sprites.ringE.enabled = aa.keyE.hold | ac.devs.engine.isOn;
	}
	
	void addInputs_onePointer(AutoActions actions, bool down, bool hold, Vector3 spos) {
		// Flags are only ever set here, so a second pointer or the mouse can never clear one set
		// earlier in the same frame.
		if (down) {
			// Object selection runs on every press, before the GUI raycast and regardless of
			// HandleInputs.
			ObjectMaster.selectHitCast(spos);
		}
		if (down | hold) {
			RaycastHit hitInfo;
			// The ray length is 7 units from the GUI camera. hitInfo.collider is used only when
			// hit is true.
			bool hit = Physics.Raycast(guiCamera.ScreenPointToRay(spos), out hitInfo, 7);
			Collider col = hitInfo.collider;
			
			if (hit) {
				bool hitIconX = col.CompareTag("IconX");
				bool hitIconA = col.CompareTag("IconA");
				bool hitIconN = col.CompareTag("IconN");
				bool hitIconL = col.CompareTag("IconL");
				bool hitIconR = col.CompareTag("IconR");
				bool hitIconC = col.CompareTag("IconC");
				bool hitIconD = col.CompareTag("IconD");
				bool hitIconE = col.CompareTag("IconE");
				bool hitSteeringWheel = col.CompareTag("SteeringWheel");
				bool hitIconObject = col.CompareTag("IconObject");
				bool hitScalePiv1 = col.CompareTag("ScalePiv1");
				bool hitScalePiv2 = col.CompareTag("ScalePiv2");
				bool hitScalePiv3 = col.CompareTag("ScalePiv3");
				bool hitPresent = col.CompareTag("Present");
				bool hitCar = col.CompareTag("Car");
				bool hitCarGift = col.CompareTag("CarGift");
				bool hitUpArrow = col.CompareTag("uparrow");
				bool hitDownArrow = col.CompareTag("downarrow");
				bool hitLeftArrow = col.CompareTag("leftarrow");
				bool hitRightArrow = col.CompareTag("rightarrow");
			
				Debug.Log("Input Detected: Down or Hold on tag = " + col.tag);
			
				//SPEEDOMETER - set expected needle position SpeedAim
				GuiSpeedometer spm = speedometer;
				// Each scale segment converts the pointer into a target speed. The first is linear
				// from 0, where a pointer projected 2 pivot distances along piv0's up gives 20.
				// The second is an arc from 50: an angle of 90 gives 50 and an angle of 10 gives
				// 70, a quarter unit per degree. The third is linear from 70.
				if (hitScalePiv1) spm.setSpeedAim(spos, spm.pivots[0], spm.pivots[1], 0, 0, 0);
				if (hitScalePiv2) spm.setSpeedAim(spos, spm.pivots[2], spm.pivots[3], 50, 90, 10);
				if (hitScalePiv3) spm.setSpeedAim(spos, spm.pivots[4], spm.pivots[5], 70, 0, 0);


				// Present objects receive touched on every down or hold frame, before the
				// HandleInputs check.
				if (hitPresent) col.transform.SendMessage("touched", 0, SendMessageOptions.DontRequireReceiver);
				// The Car message goes to the collider's grandparent, so car colliders must sit
				// two levels below the object that handles CarTouched.
				if (hitCar) col.transform.parent.parent.SendMessage("CarTouched", 0, SendMessageOptions.DontRequireReceiver);
			
				// Returning here skips only the key, steering and dialog flags. Everything above
				// has already run.
				if (HandleInputs == false) return;
			
				if (down) {
					if (hitIconX) actions.keyEsc.down = true;
					if (hitIconA) actions.keyA.down = true;
					if (hitIconN) actions.keyN.down = true;
					if (hitIconL) actions.keyL.down = true;
					if (hitIconR) actions.keyR.down = true;
					if (hitIconC) actions.keyC.down = true;
					if (hitIconD) actions.keyD.down = true;
					if (hitIconE) actions.keyE.down = true;
					if (hitPresent) col.transform.SendMessage("touched", 0, SendMessageOptions.DontRequireReceiver);
					if (hitCarGift) col.transform.SendMessage("touched", 0, SendMessageOptions.DontRequireReceiver);

					if (hitSteeringWheel) {
						actions.nav.down = true;
						actions.nav.spos = spos;
					}
					
					if (hitIconObject) {
						Debug.Log("GuiCon.: iconDia was Hit");
						Debug.Log("GuiCon.: ObjectMaster.oi.type = " + ObjectMaster.oi.type);
						if (ObjectMaster.oi.type == ObjectType.Home) gd.startDialog(ObjectType.Home, iconObjectGo);
						// A Car selection opens the car menu canvas directly rather than going
						// through GuiDialogs.
						if (ObjectMaster.oi.type == ObjectType.Car) { Debug.Log("GuiCon.: startDialog (" + ObjectMaster.oi.type + ")"); CarMenuCanvas.SetActive(true); };
					}
				}
				
				if (hold) {
					if (hitIconA) actions.keyA.hold = true;
					if (hitIconN) actions.keyN.hold = true;
					if (hitIconL) actions.keyL.hold = true;
					if (hitIconR) actions.keyR.hold = true;
					if (hitIconC) actions.keyC.hold = true;
					if (hitIconD) actions.keyD.hold = true;
					if (hitIconE) actions.keyE.hold = true;
					if (hitSteeringWheel) {
						actions.nav.hold = true;
						actions.nav.spos = spos;
					}
					// Arrow icons set their down flag while held. If one pointer matches several
					// tags, only the first in up, down, left, right order counts.
					if (hitUpArrow) actions.arrowU.down = true;
					else if (hitDownArrow) actions.arrowD.down = true;
					else if (hitLeftArrow) actions.arrowL.down = true;
					else if (hitRightArrow) actions.arrowR.down = true;
				}
			}
		}
	}

	void adaptItemsToScreenRatio() {
		// Shifts side items horizontally to fit the aspect ratio. At 16:9, s·9/16 = 1 and x = 0.
		// At 4:3, s·9/16 = 0.75 and x = 2.225, so an item at 5 moves to 2.775 and one at -5 to
		// -2.775. Items at x = 0 never move. Wider screens give a negative x and push items
		// outward.
		float s = (1.0f * Screen.width) / (1.0f * Screen.height);
		float x = 8.9f * (1 - (s * 9) / 16);
		
		for (int i = 0; i < adaptItems.Length; i++) {
			Vector3 pos = adaptItems[i].transform.localPosition;
			float side = pos.x == 0 ? 0 : Mathf.Sign(pos.x);
			adaptItems[i].transform.localPosition = new Vector3(pos.x - side * x, pos.y, pos.z);
		}
	}
}

[Serializable]
public class GuiSprites {
	public SpriteRenderer arrowLt;
	public SpriteRenderer arrowRt;
	public SpriteRenderer arrowUp;
	public SpriteRenderer arrowDn;
	public SpriteRenderer ringA;
	public SpriteRenderer ringN;
	public SpriteRenderer ringL;
	public SpriteRenderer ringR;
	public SpriteRenderer ringC;
	public SpriteRenderer ringD;
	public SpriteRenderer ringE;
	
	public SpriteRenderer gift;
	
	public Sprite spriteNone;
	public Sprite spriteHome, spriteTree, spriteBstop, spriteGstat, spriteSchool, spriteCar;
}

[Serializable]
public class GuiFuelometer {
	public GameObject needle;
	public GameObject pumpGob;
	public SpriteRenderer pumpRender, blendRender, needleRender;
	
	public void updateToGui(AutoController ac) {
		float fuel = ac.tank.fuel.level;
		// A fuel level of 0 gives 130 degrees and a level of 1 gives 50, so each unit of level
		// turns the needle 80 degrees clockwise.
		float angle = 130 - fuel * 80;
		Vector3 rot = needle.transform.localEulerAngles;
		needle.transform.localEulerAngles = new Vector3(rot.x, rot.y, angle);
		
		// Pump scale and colours are copied from the pump state each frame.
		pumpGob.transform.localScale = ac.tank.pump.gscale;
		pumpRender.color = ac.tank.pump.gcolor;
		blendRender.color = ac.tank.pump.bcolor;
		needleRender.color = ac.tank.pump.ncolor;
	}
}

[Serializable]
public class GuiTachometer {
	public GameObject needle;
	
	public void updateInGui(AutoController ac) {
		// Using the absolute value makes reverse read like forward. A spin of 0 gives 210 degrees
		// and 6 gives -30, a 240-degree sweep.
		float spin = Mathf.Abs(ac.fore.speed);
		
		float angle = 210 - spin / 6 * 240;
		Vector3 rot = needle.transform.localEulerAngles;
		needle.transform.localEulerAngles = new Vector3(rot.x, rot.y, angle);
	}
}

[Serializable]
public class GuiSpeedometer {
	public GameObject needleAc, 
					  needleAim;
	public GameObject[] pivots;
	public GameObject pivot;
	public float speedAc, speedAim;
	[HideInInspector] public float radius, speedUnit;
	/// <summary>
	/// Screen-space scratch points and directions shared by setSpeedAim and the needle update. Each
	/// of them overwrites these before use.
	/// </summary>
	[HideInInspector] public Vector3 sp0 = Vector3.zero, sp1 = Vector3.zero, sp2 = Vector3.zero;
	[HideInInspector] public Vector3 dir0 = Vector3.zero, dir1 = Vector3.zero, dir2 = Vector3.zero;
	
	Camera guiCam;
	
	public void initialize(Camera guiCamera) {
		guiCam = guiCamera;
	}

	public void setSpeedAim(Vector3 sp2, GameObject piv0, GameObject piv1, float speedOfs, float ang1, float ang2) {
        sp0 = guiCam.WorldToScreenPoint(piv0.transform.position);
        sp1 = guiCam.WorldToScreenPoint(piv1.transform.position);
		
        dir1 = sp2 - sp0;
        dir2 = sp2 - sp1;
			
		float R       = Vector3.Distance(sp0, sp1);
		float scalarA = Vector3.Dot(piv0.transform.up, dir1);
		float angleB  = Vector3.Angle(piv0.transform.up, dir2);
		
		float sA = Mathf.Sign(ang2 - ang1);
		
		// Equal angles select the linear formula in setSpeedAim. Different angles select the arc
		// formula, where the sign of ang2 - ang1 sets the direction of travel.
		if (ang1 == ang2) {
			speedAim = speedOfs + (scalarA / R) * 10;
		} else {
			speedAim = speedOfs + (angleB - ang1) * sA * 0.25f;
		}
	}

	public void updateInGui() {
		// The actual-speed needle is drawn flipped by 180 degrees, and the aim needle is not.
		updateSpeedInGui(needleAc, speedAc, true);
		updateSpeedInGui(needleAim, speedAim, false);
	}

	void updateSpeedInGui(GameObject needle, float speed, bool flip) {
		if (speed != Mathf.Infinity) {
			// Clamped to -25..75 before being split into three segments: linear below 50, an arc
			// from 50 to 70, and linear from 70 up.
			float S = Mathf.Clamp(speed, -25, 75);
	
			// speedUnit is always taken from the first pivot pair, so 10 speed units equal that
			// pair's screen distance on both linear segments. loadPivots later overwrites sp0 and
			// sp1 but not speedUnit.
			loadRangeUnit(pivots[0], pivots[1]);
			if (S < 50) {
				loadPivots(pivots[0], pivots[1], 0);
				sp2 = sp0 + dir1 * S * (speedUnit / 10);
			}
			if (50 <= S && S < 70) {
				// The pivot turns by (50 - S) × 4 degrees: 0 at S = 50 and -80 at S = 70. sp2 then
				// swings around sp1 at the pair's radius.
				loadPivots(pivots[2], pivots[3], 50 - S);
				sp2 = sp1 + dir2 * radius;
			}
			if (70 <= S) {
				loadPivots(pivots[4], pivots[5], 0);
				sp2 = sp0 + dir1 * (S - 70) * (speedUnit / 10);
			}
			
			// sp2 keeps the depth of a pivot's screen point, so ScreenToWorldPoint places the
			// needle at that pivot's depth. The needle then copies the last loaded pivot's
			// rotation.
			needle.transform.position = guiCam.ScreenToWorldPoint(sp2);
			needle.transform.rotation = pivot.transform.rotation;
			
			if (flip) {
				needle.transform.Rotate(0, 0, 180);
			}
		} else {
			needle.transform.position = Vector3.zero;
		}
	}
	
	void loadPivots(GameObject piv0, GameObject piv1, float speedRot) {
		// The helper pivot is moved to piv1 and turned, and its up and left axes become dir1 and
		// dir2 for the needle placement.
		pivot.transform.position = piv1.transform.position;
		pivot.transform.rotation = piv1.transform.rotation;		
		pivot.transform.Rotate(0, 0, speedRot * 4);
		sp0 = guiCam.WorldToScreenPoint(piv0.transform.position);
		sp1 = guiCam.WorldToScreenPoint(piv1.transform.position);
		radius = Vector3.Distance(sp0, sp1);
		
		dir1 = pivot.transform.up;
		dir2 = -pivot.transform.right;
	}
		
	void loadRangeUnit(GameObject piv0, GameObject piv1) {
		sp0 = guiCam.WorldToScreenPoint(piv0.transform.position);
		sp1 = guiCam.WorldToScreenPoint(piv1.transform.position);
		speedUnit = Vector3.Distance(sp0, sp1);
	}
}


[Serializable]
public class GuiMessager {
	/// <summary>
	/// All members are static, so only one on-screen message exists. reset() must run before
	/// updateText, which writes to tmesh.
	/// </summary>
	public static string text;
	public static TextMesh tmesh;
	
	static float timeStart, timeDelta; 
	static bool  eventShow, eventHide;
	static bool  timerEnabled;
	
	public static void reset() {
		tmesh = GameObject.Find("Messager/Text").GetComponent<TextMesh>();
		// Queues clearing the text on the next updateText.
		eventHide = true;
	}
	
	/// <summary>
	/// Queues the show, clears any queued hide and restarts the timer from the current Time.time.
	/// </summary>
	public static void setText(float Duration, string Text) {
		text = Text;
		eventHide = false;
		timeDelta = Duration;
		timeStart = Time.time;
		timerEnabled = true;
		eventShow = true;
	}
	
	public static void updateText() {
		if (eventShow) {
			eventShow = false;
			tmesh.text = text;
		}
		
		// A new text cancels a pending hide, so it is not hidden until its own timer ends.
		if (eventHide) {
			eventHide = false;
			tmesh.text = string.Empty;
		}
		
		// An expired timer only queues the hide. For setText(2, "Hi") at time 10, the first update
		// at time 12 or later queues it, and the text is cleared on the update after that.
		if (timerEnabled && ((Time.time - timeStart) >= timeDelta)) {
			timerEnabled = false;
			eventHide = true;
		}
	}
}
