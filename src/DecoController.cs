/*
 * Recycles a fixed pool of ground decorations around the main camera. While ground decoration is
 * enabled, each updateFrame call first copies the main camera pose onto the helper object dcam. It
 * then lifts dcam 10 units and aims it level with a random yaw, and casts a ray down onto the
 * ground layer 24 to 29 units ahead. On a hit, the first inactive pooled object is moved to the
 * hit point. Afterwards, pooled objects that have fallen behind the camera are deactivated so they
 * can be reused. The helper transform and the last raycast hit are shared between these steps, so
 * start must run before updateFrame.
 */
using UnityEngine;

public class DecoController : MonoBehaviour
{
    #region Public Class Storage

    public GameObject[] dgobs;
    public GameObject dcam;
    public Vector3 dposition;
    public Quaternion drotation;
    public bool dareaFree;

    #endregion

    #region Private Class Storage

    GameObject dparent;
    RaycastHit drayhit;

    #endregion

    #region Publics

    public GameObject wolken;
    public GameObject berge;

    #endregion

    #region Initialize Config

    /// <summary>
    /// Must run before updateFrame, since it creates the dcam helper that every later step moves
    /// and reads.
    /// </summary>
    public void start()
    {
        this.dparent = GameObject.Find("Decorators");

        // Create Camera Object off Screen
        dcam = new GameObject();
        dcam.name = "DecoCamera";
        dcam.transform.parent = dparent.transform;

        // Start clean
        drayhit = new RaycastHit();

        // Enable Wolken & Berge
        wolken.SetActive(true);
        berge.SetActive(true);
    }

    #endregion

    #region Frame Control (Extern)

    public void updateFrame(Camera mainCam)
    {

    	if (Game.Grafix.useGroundDecoration)
    	{

        useTransformOf(mainCam);

        trySpawnOneDecorator();

        setDecoratorsFree(mainCam);

    	}

        // Animate moving Wolken
        float dt = Time.deltaTime;
        wolken.transform.Rotate(0, 0.4f*dt, 0);

    }

    #endregion

    #region Generators Spawn Area

    // Transform decoCamera over to Camera

    public void useTransformOf(Camera cam)
    {
        dcam.transform.position = cam.transform.position;
        dcam.transform.rotation = cam.transform.rotation;
    }

    // Try spawning one Decorator

    public void trySpawnOneDecorator()
    {
        Transform cam = dcam.transform;
        Vector3 campos = new Vector3(cam.position.x, cam.position.y + 10, cam.position.z);
        // Only the horizontal part of the view direction is kept, so the helper always ends up
        // facing level.
        Vector3 camdir = new Vector3(cam.forward.x, 0, cam.forward.z);

        float dcdev = Random.Range(-4f,4f);
        // Squaring with the sign kept spreads the yaw over -16 to 16 degrees but favours small
        // angles; for example, -3 gives -9 and 2 gives 4.
        float dcinv = dcdev*dcdev * Mathf.Sign(dcdev);

        // This overwrites the helper pose, so useTransformOf must reset it first; otherwise the 10
        // unit lift would pile up on every call.
        cam.position = campos;
        cam.LookAt(campos + camdir*10f);
        cam.Rotate(0, dcinv, 0);

        bool areaFree = isGroundFreeAt(cam);
        this.dareaFree = areaFree;

        if (areaFree)
        {
            // Returns -1 when every pooled object is active, and then nothing spawns this frame.
            int i = findFreeDecorator();
            if (i >= 0) { spawnDecoratorAt(i);  }
        }
    }

    // Spawn Decorator

    void spawnDecoratorAt (int i)
    {
        // Reads the hit stored by isGroundBelow during the same trySpawnOneDecorator call. The
        // object takes the hit collider's rotation, sits 0.05 below the surface and then gets a
        // random yaw.
        Vector3 newpos = drayhit.point;
        Quaternion newrot = drayhit.collider.transform.rotation;

        dgobs[i].transform.position = new Vector3(newpos.x, newpos.y-0.05f, newpos.z);
        dgobs[i].transform.rotation = newrot;
        dgobs[i].SetActive(true);
        dgobs[i].transform.Rotate(0, Random.Range(0,359f), 0);
    }

    // Check if Decorators are behined Camera

    public void setDecoratorsFree(Camera cam)
    {       
        for (int i=0; i < dgobs.Length; i++)
        {
            GameObject go = dgobs[i];

            if (go.activeSelf)
            {
                Vector3 vpos = cam.WorldToViewportPoint(go.transform.position);
                // The viewport z is the depth along the camera view, so below -4 means more than 4
                // units behind the camera.
                bool out_z = (vpos.z < -4f);

                if (out_z)
                {
                    go.SetActive(false);
                }
            }
        }
    }

    #endregion

    #region Ground Detection

    bool isGroundFreeAt (Transform t)
    {
        float fdist = Random.Range(24f, 29f);
        Vector3 vpos = t.position + t.forward * fdist;
        dposition = vpos;
        return isGroundBelow(vpos);
    }

    bool isGroundBelow (Vector3 pos)
    {
        // The ray starts 50 above the probe point and reaches 100 down, so ground within 50 units
        // above or below the point is found.
        Ray ray = new Ray(pos + Vector3.up * 50, Vector3.down);

        return Physics.Raycast(ray, out drayhit, 100f, LayerMasks.iGroundOnly);
    }

    int findFreeDecorator ()
    {
        for (int i=0; i < dgobs.Length; i++)
        {
            if (dgobs[i].activeSelf == false) return i;
        }
        return -1;
    }

    #endregion
}
