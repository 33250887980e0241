/*
 * Drives the game loop from one MonoBehaviour. Start first fills global settings in the static
 * Game sections and builds the layer masks. It then passes each sub-controller's start method to
 * GameCon.Start, along with a name string. Update advances cars, crowd, scene, scoring, smoking
 * and on-screen text every frame. The camera is updated in LateUpdate, which Unity runs after
 * every Update, so it sees positions already moved that frame.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
	public CarsController carsCon;
	public AudioController	audioCon;
	public GuiController	guiCon;
	public GuiDialogs		guiDial;
	public CrowdController	crowdCon;
	public DecoController	decoCon;
	public CameraController	camCon;
	public SceneController	sceneCon;
	public ScoringController	scoreCon;
	public SmokingController	smokeCon;

	private bool started=false;

	// Use this for initialization
	void Start () {
		detectPlatform();
		setGraphics();
		setControls();
		setAudio();

		// Masks are built before any sub-controller starts, so they are ready for raycasts made
		// during start.
		LayerMasks.initialize();

		GameCon.Start(audioCon.start,"AudioController");
		GameCon.Start(carsCon.start,"CarsController");
		GameCon.Start(guiCon.start,"GuiController");
		GameCon.Start(guiDial.start,"GuiDialogs");
		GameCon.Start(crowdCon.start,"CrowdController");
		GameCon.Start(decoCon.start,"DecoController");
		GameCon.Start(sceneCon.start,"SceneController");
		GameCon.Start(scoreCon.start,"ScoringController");
		GameCon.Start(smokeCon.start,"SmokingController");

		GuiMessager.reset();
		
		started=true;
	}

	// Update is called once per frame
	void Update () {
		
		carsCon.updateFrame();
		crowdCon.updateFrame();
		sceneCon.updateFrame();

		Scoring.updateFrame();
		Smoking.updateFrame();
		
		GuiMessager.updateText();
		carsCon.updateFpsText();
	}

	void FixedUpdate(){
		if(started){
		}
	}

	void LateUpdate(){
		camCon.updateFrame();
	}

	void setGraphics(){
		Game.Grafix.fillRate = SystemInfo.graphicsPixelFillrate;
		Game.Grafix.shaderLevel = SystemInfo.graphicsShaderLevel;
		Game.Grafix.useShadowSprites = Application.isMobilePlatform | Application.isWebPlayer | Application.isEditor;
		Game.Grafix.useGroundDecoration = true;
	}

	void setControls(){
		Game.Controls.touchSupport = Input.touchSupported;
		Game.Controls.fingersUsed = 1;
	}

	void setAudio(){
		Game.Audio.disabled = false;
	}

	void detectPlatform(){
		// The platform is fixed to Android here rather than read from the runtime.
		Game.Basics.platform = Platform.iANDROID;
	}

}
