/*
 * Shows a hidden coin child after a timer and pulses it with a looping LeanTween scale. Touching
 * the visible coin hides it, pauses the tween and plays a Unity Ads video that rewards score when
 * finished.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UnityAdsRewardedButton : MonoBehaviour
{
	public string zoneId;
	int rewardQty = 10;
	GameObject coinImage;
	Renderer coinRenderer;
	/// <summary>
	/// Seconds the coin stays hidden, compared with hiddenTime summed from Time.deltaTime.
	/// </summary>
	int showAdvertTime = 120;
	float hiddenTime = 0;
	int animateId;
	public AudioSource showSound;


	// Use this for initialization
	void Start ()
	{
		coinImage = transform.GetChild(0).gameObject;
		coinRenderer = coinImage.GetComponent<Renderer>();
		coinRenderer.enabled = false;
		animate();
		// The tween is created once and then only paused or resumed by its id.
		LeanTween.pause(animateId);
	}
	void animate(){
		animateId = LeanTween.scale(gameObject, new Vector3(0.2f,0.2f,0f), 0.5f).setDelay(2f).setEase(LeanTweenType.punch).setLoopPingPong().id;
	}
	// Update is called once per frame
	void Update ()
	{
		if(coinRenderer.enabled){
			return;
		}
		
		hiddenTime += Time.deltaTime;
		if(hiddenTime > showAdvertTime){
				coinRenderer.enabled = true;
				if(showSound){
					showSound.Play();
				}
			LeanTween.resume(animateId);
			hiddenTime = 0;
		}
	}

	public void touched(){
		// Taps do nothing unless a camera currently renders the coin.
		if(!coinRenderer.isVisible){
			return;
		}
		if (string.IsNullOrEmpty (zoneId))
			zoneId = null;

		var options = new ShowOptions();
		options.resultCallback = HandleShowResult;

		//Toggle coin addon visibility
		coinRenderer.enabled = false;
		LeanTween.pause(animateId);
		Advertisement.Show (zoneId, options);
	}

	void HandleShowResult (ShowResult result)
	{
		switch (result) {
		case ShowResult.Finished:
				// Only a finished video pays rewardQty; skipped or failed ones just log.
				Scoring.scoreAdd(rewardQty);
			break;
		case ShowResult.Skipped:
			Debug.LogWarning ("Video was skipped.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("Video failed to show.");
			break;
		}
	}
}
