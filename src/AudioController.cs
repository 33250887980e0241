/*
 * Builds the shared Sounds.ss list from the child AudioSources of Audios/Bus and then Audios/Tank,
 * so the bus sounds take the lowest indices.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	public GameObject bus, tank;
	public SoundLoader loader;

	public void start ()
	{
		if (Game.Audio.disabled) return;
		if (!this.loadGameObjects ()) return;

		Sounds.ss = new System.Collections.Generic.List <AudioSource> ();
		this.loader.addSounds (bus.transform);
		this.loader.addSounds (tank.transform);
		this.loader.copyFrom (Sounds.ss);

		Debug.Log ("AudioController.start () finished!");
	}

	// Load Game-Objects (bereits im Editor per GameObject.Addcomponent zugefuegt)
	private bool loadGameObjects ()
	{
		bool check = true;
		// The &= operator does not short-circuit, so both lookups run and each missing object is
		// logged.
		check &= loader.loadGob ("Audios/Bus", out this.bus);
		check &= loader.loadGob ("Audios/Tank", out this.tank);
		return check;
	}
}
