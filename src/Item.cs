/*
 * A collectible that, on trigger contact, raises OnGotCoin, spawns its particle effect on the
 * items layer and plays its sound at a random pitch between 0.8 and 1.2, then destroys itself.
 */
using UnityEngine;
using System;

public class Item : MonoBehaviour {
	public ParticleSystem particleEffect;
	public AudioSource itemSound;
	ParticleSystem particles;
	public event Action<GameObject> OnGotCoin;

	void Start () {
	
	}
	
	void Update () {
	
	}



	void OnTriggerEnter(Collider other) {


		if (!particles) {
			OnGotCoin (gameObject);



			particles = Instantiate (particleEffect, this.gameObject.transform.position, transform.rotation);
			particles.gameObject.layer = LayerMask.NameToLayer ("items");
			particles.Play ();

			itemSound.pitch = UnityEngine.Random.Range (0.8f, 1.2f);
			itemSound.Play ();
		}

		Destroy(this.gameObject);
	}
}
