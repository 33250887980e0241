/*
 * Plays the game's audio sources by index into the shared ss list, which must be filled first; the
 * named constants give each sound's slot, and Count gives their number. Every play and stop path
 * returns at once when audio is disabled. SoundLoader finds the audio parent objects, appends
 * their children's AudioSources to ss, and copies the list into an array.
 */
using UnityEngine;
using System.Collections.Generic;


public static class Sounds
{
	public static int	BusDoorsOpen10 = 0, BusDoorsOpen11 = 1, BusDoorsOpen12 = 2, BusDoorsOpen20 = 3,
		BusDoorsClose10 = 4, BusDoorsClose11 = 5, BusDoorsClose12 = 6, BusDoorsClose20 = 7, BusDoorsClose30 = 8,
		BusMotorStart10 = 9, BusMotorStart11 = 10, BusMotorStart12 = 11, BusMotorStop10 = 12,
		BusMotorIdling10 = 13, BusMotorIdling11 = 14, BusMotorRunning10 = 15, 
		BusMotorBrake10 = 16, BusMotorBrake11 = 17, BusMotorBraking10 = 18,
		BusGuyEnters10 = 19, BusGuyLeaves10 = 20,
		TankFillUp10 = 21, TankFillUp11 = 22, TankFillUp12 = 23, TankFillFull10 = 24,
		Count = 25;
	public static List <AudioSource> ss;

	public static void play (int i)
	{
		play (i, 1f);
	}

	public static void play (int i, float vol)
	{
		playOnce (ss[i], vol, 1f);
	}

	public static void play (AudioSource sound)
	{
		playOnce (sound, 1f, 1f);
	}

	public static void play (AudioSource sound, float vol)
	{
		playOnce (sound, vol, 1f);
	}

	public static void loop (int i, float vol)
	{
		playLoop (ss[i], vol, 1f);
	}

	public static void loop (AudioSource sound, float vol)
	{
		playLoop (sound, vol, 1f);
	}

	public static void stop (int i)
	{
		stop (ss[i]);
	}

	public static void stop (AudioSource sound)
	{
		if (Game.Audio.disabled) return;

		sound.Stop ();
	}

	private static void playOnce (AudioSource sound, float vol, float pit)
	{
		if (Game.Audio.disabled) return;

		// Volume and pitch are set on every call, so an earlier volume does not carry over; all
		// callers here pass a pitch of 1.
		sound.volume = vol;
		sound.pitch = pit;
		sound.loop = false;
		sound.Play ();
	}

	private static void playLoop (AudioSource sound, float vol, float pit)
	{
		if (Game.Audio.disabled) return;

		sound.volume = vol;
		sound.pitch = pit;
		sound.loop = true; 	
		// A sound that is already playing keeps going with the new volume instead of restarting.
		if (!sound.isPlaying) { 
			sound.Play (); 
		}
	}
}


[System.Serializable]
public struct  SoundLoader 
{
	public AudioSource[] sounds;

	public bool loadGob (string name, out GameObject gob)
	{
		gob = GameObject.Find (name);
		bool check = (gob != null);
		if (!check) Debug.LogError ("AudioController: GameObject " + name + " missing in Hierarchy!");
		return check;
	}

	public void addSounds (Transform root)
	{
		for (int i = 0; i < root.childCount; i++)
		{
			// A child without an AudioSource adds a null entry, so later children still keep their
			// positions in the list.
			Sounds.ss.Add (root.GetChild (i).GetComponent<AudioSource> ());
		}			
	}

	public void copyFrom (List <AudioSource> ss)
	{
		this.sounds = new AudioSource [ss.Count];
		ss.CopyTo (this.sounds);
	}
}
