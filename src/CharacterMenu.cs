/*
 * Builds a vehicle-selection carousel: each prefab is instantiated as an enlarged, gravity-free
 * model on the Gui layer, spaced along x and handed to ScrollRectSnap, whose SelectionChanged
 * callback enlarges and spins the centred vehicle and switches between the Play and Buy buttons by
 * ownership. Ownership comes from GameData, and IAPManager purchases mark a vehicle owned and
 * persist it. While the menu is enabled the steering wheel is hidden and GuiController input is
 * off; playing or disabling turns both back on. RewardScreen reaches awardCharacter through the
 * static instance to grant a random vehicle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class CharacterMenu : MonoBehaviour {

	float accTime;
	Camera cam;
	int CurrentIndex;
	AutoController CurrentCharacter;
	bool isTVOS;
	private GameObject SteeringWheel;

	[HideInInspector]public
	int NumOfCharacters;
	public ScrollRectSnap rectSnap;
	public AudioSource characterChangeSound;
	public Canvas parentCanvas;
	public CarsController carsController;
	public static CharacterMenu instance;

	List<AutoController> characters = new List<AutoController>();

	public List<AutoController> charactersPrefabs = new List<AutoController>();

	public Button playButton;
	public Button purchaseButton;

	public int SpaceBetween = 50;

	float speed = 0.5f;
	Vector3 newPos = Vector3.zero;
	Vector3 startPos = Vector3.zero;

	IAPManager iapManager;
	int currentIndex;
	AutoController currentCharacter;

	void Awake() {


		int spaceBetween = 0;

		GameData.getInstance();


		foreach (var character in charactersPrefabs)
		{
			var ch = createCharacter(character, transform, spaceBetween);
			// The offset is zero only for the first prefab (when SpaceBetween is nonzero), so that
			// vehicle counts as owned without a save entry.
			ch.Owned = spaceBetween == 0 || GameData.getInstance().isVehicleOwned(ch.name);
			spaceBetween += SpaceBetween;
			characters.Add(ch);
		}
		// Snap spacing must equal the placement spacing so that selectedIndex * -bttnDistance
		// lines the panel up with a vehicle; e.g. index 2 with spacing 50 targets x = -100.
		rectSnap.bttnDistance = SpaceBetween;
		rectSnap.objects = characters.ToArray();
		rectSnap.SelectionChanged += RectSnap_SelectionChanged;
		instance = this;

		parentCanvas.gameObject.SetActive(false);

		iapManager = new IAPManager();
		iapManager.ItemPurchased += (IAPManager.IAPItem item) => { 
			// getCharacter compares names with "(Clone)" stripped, so the store item name must
			// match the prefab name for this lookup to find a vehicle.
			getCharacter(item.name).Owned = true;
			GameData.getInstance().addVehicle(item.name);
			purchaseButton.gameObject.SetActive(false);
			playButton.gameObject.SetActive(true);
		};
		iapManager.PurchaseFailed += (IAPManager.IAPItem obj) => { 

		};
	}

	AutoController createCharacter(AutoController character, Transform parent, float x = 0 ) {

		var autoController = Instantiate(character, new Vector3 (x, 0, 0), Quaternion.identity);
		autoController.gameObject.transform.parent = parent;
		autoController.GetComponent<Rigidbody>().useGravity = false;
		autoController.gameObject.SetLayerRecursively(LayerMask.NameToLayer("Gui"));
		// Local position is set again after parenting, so x keeps the carousel spacing within the
		// parent and z is placed at -150.
		autoController.transform.localPosition = new Vector3(x, 0, -150f);
		autoController.transform.localScale = new Vector3(100f,100f,100f);
		autoController.transform.Rotate(Vector3.up, 110f);
		return autoController;

	}

	AutoController getCharacter(string name) {

		return characters.Find((AutoController a) => { 
			// List.Find returns null when no vehicle's stripped name matches.
			return a.name.Replace ("(Clone)", string.Empty) == name;
		});

	}

	void RectSnap_SelectionChanged (int index, int oldindex)
	{
		currentIndex = index;
		currentCharacter = characters[index];

		// ScrollRectSnap starts its last index at the final vehicle, so the first change resets
		// that one.
		characters [oldindex].transform.localScale = new Vector3 (100f,100f,100f);
		characters [oldindex].spin = false;

		currentCharacter.transform.localScale = new Vector3 (140f,140f,140f);
		currentCharacter.spin = true;

		characterChangeSound.Play ();

		playButton.gameObject.SetActive(currentCharacter.Owned);
		purchaseButton.gameObject.SetActive(!currentCharacter.Owned);

		// The price is asked only while the Buy button shows; its text is found even while a drag
		// hides the controls.
		if(purchaseButton.gameObject.activeSelf)
		{
			var localPrice = iapManager.GetLocalPrice (currentCharacter.name);																																						
			purchaseButton.GetComponentInChildren<Text> (true).text = localPrice;
		}
	}
	void Start()
	{
		cam = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Camera>();
		SteeringWheel = GameObject.FindGameObjectWithTag ("SteeringWheel");
		if(SteeringWheel){
			SteeringWheel.SetActive(false);
		}
		newPos = cam.transform.position;
		accTime = speed;
		NumOfCharacters = characters.Count;
		CurrentCharacter = characters [CurrentIndex];
		
	}
	
	void OnEnable() 
	{
		if(SteeringWheel){
			SteeringWheel.SetActive(false);
		}
		GuiController.HandleInputs = false;
	}
	
	void Update() 
	{

		// Start sets accTime equal to speed, so this camera lerp stays idle unless accTime is
		// lowered; it runs for speed seconds from startPos to newPos.
		if(accTime < speed)
		{
			accTime += Time.deltaTime;
			cam.transform.position = Vector3.Lerp(startPos, newPos, accTime/speed);
		}
		
	}

	public void playCharacter() {

		parentCanvas.gameObject.SetActive(false);

		if(SteeringWheel){
			SteeringWheel.SetActive(true);
		}
		GuiController.HandleInputs = true;
		carsController.selected.selectCar (rectSnap.selectedIndex + 1);

	}

	public void purchaseCharacter() {

		// The store knows the vehicle by its plain name, which ItemPurchased looks it up by.
		iapManager.Buy (currentCharacter.name.Replace ("(Clone)", string.Empty));

	}
	
	void OnDisable() 
	{
		if(SteeringWheel){
			SteeringWheel.SetActive(true);
		}
		GuiController.HandleInputs = true;
	}

	public AutoController awardCharacter(Transform parent) {

		// Prefab indices match characters one to one because Awake builds the list in prefab
		// order, so the same index marks the carousel copy owned and clones its prefab.
		var idx = UnityEngine.Random.Range (0, charactersPrefabs.Count);
		var character = characters [idx];
		character.Owned = true;
		// addVehicle strips "(Clone)" itself, so the instance name can be passed as is.
		GameData.getInstance().addVehicle(character.name);

		// The returned model is a fresh, unscaled-at-source instance under the caller's parent,
		// separate from the carousel copy.
		return createCharacter (charactersPrefabs [idx], parent);


	}


}
