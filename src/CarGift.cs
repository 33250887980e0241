using UnityEngine;

public class CarGift : MonoBehaviour {
	public static readonly int CoinsNeeded=100;
	public TextMesh giftText;
	public RewardScreen rewardScreenPrefab;
	public Camera GUICamera;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void touched(){
		// Coins are only spent when the score covers the full price, so the score never goes below
		// zero here.
		if (Scoring.score.value>=CoinsNeeded)
		{
			// Coins are deducted before the prefab check, so a missing prefab still costs the
			// player the coins.
			Scoring.scoreAdd(-CoinsNeeded);
			if (!rewardScreenPrefab)return;
			var rewardScreen = Instantiate(rewardScreenPrefab, Vector3.zero, Quaternion.identity);
			rewardScreen.transform.parent = GUICamera.transform;
			rewardScreen.RewardType = RewardScreen.RewardTypes.Vehicle;
			rewardScreen.transform.localPosition = new Vector3(0,3.0f,5);
		}
		else{
			if (!giftText)return;
			// Example: with a score of 70 this shows "30 More Coins".
			giftText.text = (CoinsNeeded-Scoring.score.value)+" More Coins";
			giftText.gameObject.SetActive(true);
			// The earlier fade is cancelled and alpha is reset to full at once, so a repeated tap
			// restarts the fade instead of continuing a half-faded one.
			LeanTween.cancel(giftText.gameObject);
			LeanTween.alpha(giftText.gameObject,1.0f,0.0f);
			// The text stays visible for half a second, fades over one second, then is hidden
			// again.
			LeanTween.alpha(giftText.gameObject,0,1.0f).setDelay(0.5f).setOnComplete(TextFaded);
		}
	}

	void TextStart(){
	}

	void TextFaded(){
		giftText.gameObject.SetActive(false);
	}
}
