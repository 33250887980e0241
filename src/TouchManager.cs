/*
 * Turns a beginning first touch on iPhone or Android, or a primary mouse press in the Windows
 * editor, into a ray from the GUI camera and sends "touched" to the nearest object it hits.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour {
	public Camera guiCamera;
	RuntimePlatform platform = Application.platform;
	
	void Start () {
		
	}

	void Update () {
		if(platform == RuntimePlatform.IPhonePlayer ||
			   platform == RuntimePlatform.Android){
			if(Input.touchCount > 0){
				if(Input.GetTouch(0).phase == TouchPhase.Began){
					checkTouch(Input.GetTouch(0).position);
				}
			}
		}else if(platform == RuntimePlatform.WindowsEditor) {
			if(Input.GetMouseButtonDown(0)){
				checkTouch(Input.mousePosition);
			}
		}
	}
	void checkTouch(Vector3 pos){

		Ray ray = guiCamera.ScreenPointToRay(pos);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit)) {
			print ("touched");
			// Objects with no touched method are passed over without error.
			hit.transform.gameObject.SendMessage("touched", 0, SendMessageOptions.DontRequireReceiver);
		}
	}
}
