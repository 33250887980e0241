/*
 * Keeps renderCam orbiting renderObject, at the distance measured in Start, on the side facing the
 * main camera. renderCam looks 2.1 units above the object, and renderQuad turns about the vertical
 * axis toward the main camera every frame.
 */
using UnityEngine;

public class RenderScript : MonoBehaviour
{
    public Camera renderCam;
    public GameObject renderObject;
    public GameObject renderQuad;
    public Camera mainCam;

    private float rangeObject;

    // Use this for initialization

    void Start()
    {

        rangeObject = Vector3.Distance(renderCam.transform.position, renderObject.transform.position);

    }

    // Update is called once per frame

    void Update()
    {

        Vector3 quadOrigin = renderQuad.transform.position + Vector3.down * 0.0f;
        Vector3 target = mainCam.transform.position - quadOrigin;
        
        // Dropping y keeps the orbit horizontal. If the main camera is directly above the quad,
        // the direction normalizes to zero and renderCam sits on the object.
        target = new Vector3(target.x, 0, target.z).normalized;

        renderCam.transform.position = renderObject.transform.position + target * rangeObject;
        renderCam.transform.LookAt(renderObject.transform.position + Vector3.up * 2.1f);


        Vector3 cameraPosition = mainCam.transform.position;
        // Levelling the look target limits the quad's turn to rotation about the vertical axis.
        cameraPosition.y = renderQuad.transform.position.y;

        renderQuad.transform.LookAt(cameraPosition);
        // The extra 180 degree yaw leaves the quad's forward axis pointing away from the main
        // camera.
        renderQuad.transform.Rotate (0, 180, 0);
    }
}
