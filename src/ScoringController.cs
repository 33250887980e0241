/*
 * Starts the static Scoring system with this controller and keeps its score and prizes visible on
 * the component.
 */
using UnityEngine;

public class ScoringController : MonoBehaviour {

	public GameObject scoreGob;
	public GameObject scoringGob;
	public GameObject prizePfab;
	public Camera guiCamera, mainCamera;

	public Score score;
	public Prize[] prizes;

	public void start ()
	{
		Scoring.init (this);
		score = Scoring.score;
		prizes = Scoring.prizes;
	}
}
