using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Camera mainCamera;
    public Camera skyCamera;
    public Transform trackObject;

    float rotSpeed, rotAngle;
    float movSpeed, movRangeMin;
    Vector3 movVel;

    public float moveToSpeed;
    public float rotateToSpeed;
    public DecoController decorator;

    public void updateFrame ()
    {
        // CameraController: follow Car, turn to Car
        this.followCarSmooth ();
        this.decorator.updateFrame (this.mainCamera);
    }

    public void changeTrackObject (Transform t2)
    {
        Transform t1 = mainCamera.transform;
        trackObject = t2;
        rotSpeed = 0f;
        // Initial angle to the new target; it becomes the divisor in the rotate-speed check.
        rotAngle = Vector3.Angle (t1.forward, t2.position - t1.position);
        movSpeed = 0f;
        // The camera aims to stay at least 2 units away horizontally.
        movRangeMin = 2f;
    }

    private Vector3 getRotateToPoint ()
    {
        return this.trackObject.position + Vector3.up * 0.6f;
    }

    private Vector3 getMoveToPoint ()
    {
        Transform t1 = this.mainCamera.transform;
        Transform t2 = this.trackObject;

        // ermittle: der Richtungsvecktor MoveDirection hozizontal zum Auto
        Vector3 pos1 = new Vector3 (t1.position.x, 0f, t1.position.z);
        Vector3 pos2 = new Vector3 (t2.position.x, 0f, t2.position.z);
        Vector3 moveDirection = (pos1 - pos2).normalized;

        // ermittle: der MoveToPoint ist ein Punkt ein Minimum an Distanz einhaltend bei 2.00f
        Vector3 moveToPoint = t2.position + Vector3.up * 1.2f + moveDirection * this.movRangeMin;

        // sicher stellen dass die Kamera nicht ins Terrain geht
        moveToPoint.y = Mathf.Max (moveToPoint.y, this.getTerrainHeight (t1.transform.position) + 0.5f);

        return moveToPoint;
    }

    // SMOOTH: Camera & Sky follow Car
    private void followCarSmooth ()
    {
        Vector3 moveFrom = this.mainCamera.transform.position;

        // 1. find the rotate-to point
        Vector3 rotateToPoint = this.getRotateToPoint ();

        // 2. move towards a point behind the car
        Vector3 from = trackObject.position - trackObject.forward * 3f;
        Vector3 rotatedir = from - this.mainCamera.transform.position;
        Vector3 rotatevec = rotatedir.normalized;
        float rotatedist = rotatedir.magnitude;
        // Closing rate is about 3.67 × the remaining distance per second, so the approach slows as
        // the gap shrinks.
        moveFrom += rotatevec * (rotatedist - 1.50f) * Time.deltaTime * 1.833f * 2f;

        // 3. make sure: Camera-Position is ok
        float camLimit = Mathf.Max (trackObject.position.y + 1f, this.getTerrainHeight (moveFrom) + 0.5f);
        moveFrom.y = Mathf.Max (moveFrom.y, camLimit);

        // 4. Write back the move-Position 
        this.mainCamera.transform.position = moveFrom;

        // 5. make rotate-speed progressive mul(dt*x)
        float angleRest = Vector3.Angle (this.mainCamera.transform.forward, rotateToPoint - moveFrom);
        // Ratio of non-negative angles; this passes unless rotAngle is zero and the rest is zero
        // too, which gives NaN.
        if (angleRest / this.rotAngle >= 0f)
            rotSpeed = Mathf.Clamp (rotSpeed + 0.001f, 0f, 0.1f);

        // 6. Run the Rotation (if needed)
        Quaternion qua = Quaternion.LookRotation (rotateToPoint - moveFrom);
        this.mainCamera.transform.rotation = Quaternion.Slerp (this.mainCamera.transform.rotation, qua, rotSpeed);

        // 8. rotate sky like the main camera !!!
        this.skyCamera.transform.localRotation = this.mainCamera.transform.localRotation;

        // Debug Keys
        this.moveToSpeed = this.movSpeed;
        this.rotateToSpeed = this.rotSpeed;
    }

    private float getTerrainHeight (Vector3 pos)
    {
        Ray ray = new Ray (pos, Vector3.down);
        RaycastHit hit = new RaycastHit ();
        bool ok = Physics.Raycast (ray, out hit, 4f, LayerMasks.iStructureAny);

        // Terrain gefunden
        if (ok)
            return hit.point.y;

        return 0f;
    }
}
