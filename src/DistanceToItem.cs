/*
 * Each frame shows the whole-metre distance from the selected car to the nearest remaining search
 * item, blank text when none remain, and leaves the text unchanged when there is no car.
 */
using UnityEngine;

public class DistanceToItem : MonoBehaviour {

	public Item[] items;
	public CarsController carsController;
	AutoController car;
	public TextMesh distText;

	void Start () {
		car = carsController.selected.auto.ac;

	}
	
	// Update is called once per frame
	void Update () {
		car = carsController.selected.auto.ac;

		if (!car) {
			return;
		}

		var closestDistance = float.MaxValue;
		foreach (var item in items) {
			if(!item){
				continue;
			}
			var dist = Vector3.Distance(item.transform.position, car.gameObject.transform.position);
			closestDistance = Mathf.Min(closestDistance, dist);
		}



		if (closestDistance != float.MaxValue) {
			// The cast truncates, e.g. 12.9 shows as "12m".
			distText.text = ((int)closestDistance) + "m";
		} else {
			distText.text = string.Empty;
		}
	
	}
}
