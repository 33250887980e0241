/*
 * Runs a parameterless start method by delegate, logging its name first unless show is zero or
 * less.
 */
using UnityEngine;

public class GameCon {

    public delegate void StartMethod ();

    public static void Start (StartMethod method, string name, int show = 1)
    {
        if (show>0) Debug.Log ("GameCon.Start() Starting " + name + "...");

        method ();
    }
}
