/*
 * A gift box that plays a sound, turns 315 degrees over one second, then pulses in scale until
 * touched. Once that turn has finished, the "touched" message sent by TouchManager stops tweens,
 * plays an opening particle burst on the Gui layer, notifies the RewardScreen and removes the box.
 */
using UnityEngine;

public class Present : MonoBehaviour {
	public AudioSource PresentSound;
	public ParticleSystem openParticle;
	public RewardScreen rewardScreen;
	bool initFinished;
	
	void Start () {
		if(PresentSound){
			PresentSound.Play();
		}

		iTween.RotateBy(gameObject, iTween.Hash("y", 315, "time", 1f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "Idle"));
	}

	void Idle() {
		initFinished = true;

		iTween.ScaleBy(gameObject, iTween.Hash("x", 1.2f, "y", 1.1f, "time", 0.4f, "looptype", iTween.LoopType.pingPong));
	}

	public void touched() {

		if (!initFinished) {
			return;
		}

		iTween.Stop ();

		ParticleSystem particles = Instantiate (openParticle, this.gameObject.transform.position, transform.rotation);
		particles.gameObject.layer = LayerMask.NameToLayer ("Gui");

		particles.Play ();

		rewardScreen.PresentOpened ();

		Destroy(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
