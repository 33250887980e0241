using UnityEngine;

/// <summary>
/// Turns the object at 90 degrees per second around its up axis.
/// </summary>
public class SpinIt : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(Vector3.up, 90 * Time.deltaTime);
	}

	/// <summary>
	/// Spins only while some camera can see the renderer.
	/// </summary>
	void OnBecameVisible(){
		enabled = true;
	}

	void OnBecameInvisible(){
		enabled = false;
	}
}
