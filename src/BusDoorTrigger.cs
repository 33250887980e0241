/*
 * Tracks whether the door area is clear of structures and tells guys when they stand on the door
 * sill. Each frame a small sphere test at the sphere object's position sets doorsFree. Trigger
 * enter and exit set the sill flag on any object tagged Guy that has a GuyController.
 */
using UnityEngine;

public class BusDoorTrigger : MonoBehaviour
{
  public GameObject sphere;

  public bool doorsFree;

  // -- unity calls

  private void Update()
  {
    updateDoorsFree();
  }

  private void updateDoorsFree()
  {
    var pos = sphere.transform.position;
    float rad = 0.099f;

    // True when no collider on the structure layers overlaps the 0.099-radius sphere.
    doorsFree
    = !Physics.CheckSphere(pos, rad, LayerMasks.iStructureAny);
  }

  private void OnTriggerEnter(Collider other)
  {
    updateDoorStates(other.gameObject, true);
  }

  private void OnTriggerExit(Collider other)
  {
    updateDoorStates(other.gameObject, false);
  }

  // -- 

  private void updateDoorStates(GameObject go, bool inside)
  {
    // Objects not tagged Guy, or lacking a GuyController, are ignored.
    if(go.tag == "Guy")
    {
      var gc = go.GetComponent<GuyController>();
      if(gc != null) gc.trip.onBusDoorSill = inside;
    }
  }
}
