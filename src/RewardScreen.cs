/*
 * A reward popup that turns off GUI input on Awake and hides the steering wheel on Start.
 * PresentOpened grants the reward once: coins add CreateItems.RewardCoinNum to the score, restore
 * input and close after four seconds; a vehicle is awarded through CharacterMenu, shown pulsing
 * then spinning, and sets canClose when the spin ends, after which CarTouched restores input and
 * closes. PresentOpenedEvent fires after either reward.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class RewardScreen : MonoBehaviour {

	public RewardTypes RewardType;
	public TextMesh coinsText;
	AudioSource openSound;
	GameObject SteeringWheel;
	public AudioSource showSound;
	public event Action PresentOpenedEvent;
	bool givenReward;
	public bool canClose;

	public enum RewardTypes {
		Coin,
		Vehicle
	}

	void Awake() {

		GuiController.HandleInputs = false;
	}

	// Use this for initialization
	void Start () {

		SteeringWheel = GameObject.FindGameObjectWithTag ("SteeringWheel");
		if(SteeringWheel){
			SteeringWheel.SetActive(false);
		}
		showSound.Play ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void finish() {
		Destroy (this.gameObject);
	}

	public void PresentOpened() {

		// givenReward stops repeated opens from granting the reward twice.
		if (givenReward) {
			return;
		}
		openSound = GetComponent<AudioSource>();
		openSound.Play();
		givenReward = true;

		if (RewardType == RewardTypes.Coin) {
			var noOfCoins = CreateItems.RewardCoinNum;

			coinsText.transform.parent.gameObject.SetActive(true);
			iTween.PunchScale(coinsText.transform.parent.gameObject, Vector3.up, 0.3f);
			coinsText.text = noOfCoins +" coins Won!";

			Scoring.scoreAdd(noOfCoins);
			Invoke("finish", 4f);
			if(SteeringWheel){
				SteeringWheel.SetActive(true);
			}
			GuiController.HandleInputs = true;

		} else if (RewardType == RewardTypes.Vehicle) {
			var auto = CharacterMenu.instance.awardCharacter(gameObject.transform);
			auto.gameObject.transform.localPosition = new Vector3(0, -5, 0);
			auto.gameObject.transform.localScale = new Vector3(3, 3, 3);

			auto.gameObject.SetTagRecursively("Car");

			// setLoopPingPong(1) grows the model to scale 4 and back once before the spin begins.
			LeanTween.scale (auto.gameObject, new Vector3(4, 4, 4), 0.5f).setLoopPingPong(1).setOnComplete(() => {

				LeanTween.rotateAroundLocal(auto.gameObject, Vector3.up, 360, 2f).setEase(LeanTweenType.easeInCirc).setOnCompleteOnRepeat(true).setOnComplete(() => {
					canClose = true;
				});


			}); 

		}

		if(PresentOpenedEvent != null) {
			PresentOpenedEvent();
		}


	}

	public void CarTouched() {

		if (!canClose) {
			return;
		}
		if(SteeringWheel){
			SteeringWheel.SetActive(true);
		}
		GuiController.HandleInputs = true;
		canClose = false;
		finish();
	}
}
