using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Snaps a horizontal panel to the object nearest the center and reports selection changes.
/// </summary>
public class ScrollRectSnap : MonoBehaviour {

    public RectTransform panel; //to hold the scroll panel
    public AutoController[] objects; // to hold all the button objects
    public RectTransform center; 	// center to compare the distane for each button

	public float[] distance;    // all buttons' distance to the center
	public float[] distReposition;  // all buttons' x and y distance to the center
    bool dragging = false;      // will be true, while we drag the panel
    public int bttnDistance;    // will hold the distance between the buttons
	public int selectedIndex; 		// index of the button closest to the center
	public event Action<int, int> SelectionChanged;
	int lastMinButtonNum;
	int bttnLength;
	public GameObject controlPanel;

    // Use this for initialization
    void Start () {
		bttnLength = objects.Length;
        distance = new float[bttnLength];

        distReposition = new float[bttnLength];

		// Starting at the last index makes the first Update report a change unless the last object
		// is nearest.
		lastMinButtonNum = objects.Length-1;
    }

	
	// Update is called once per frame
	void Update () {

		// With no objects Mathf.Min would have nothing to compare.
		if (objects.Length == 0)
			return;

        //Calculate the distance between the buttons center and the center of the ScrollRect
		for(int i = 0; i < objects.Length; i++) {

			// Only the x offset counts; the panel scrolls horizontally.
			distReposition[i] = center.GetComponent<RectTransform>().position.x - objects[i].transform.position.x;
			distance[i] = Mathf.Abs(distReposition[i]);

        }

        float minDistance = Mathf.Min(distance);	//Get the min distance

        //Check what button has the minDistance and assign the right values
		for(int i  = 0; i < objects.Length; i++) {
			// On a tie the later index wins.
			if (minDistance == distance[i]) {
				selectedIndex = (i);
            }

        }

        //If the user is not dragging the scroll panel, lerp to the center button position
        if(!dragging){
			// Target position for index i is -i * bttnDistance; with 50, index 2 snaps to x =
			// -100.
			LerpToBttn(selectedIndex * -bttnDistance);
		}

		if(selectedIndex != lastMinButtonNum) {
			// Throws if nothing is subscribed.
			SelectionChanged(selectedIndex, lastMinButtonNum);
		}
		lastMinButtonNum = selectedIndex;

    }

    void LerpToBttn(float position) {

        // Moves 3 * deltaTime of the remaining gap per frame, easing in without overshoot.
        float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * 3f);
        Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);

        panel.anchoredPosition = newPosition;
    }

    /// <summary>
    /// Hides the control panel while dragging so it cannot be pressed mid-swipe.
    /// </summary>
    public void StartDrag() {
        dragging = true;
		controlPanel.SetActive(false);
    }
    public void EndDrag() {
        dragging = false;
		controlPanel.SetActive(true);
    }

}
