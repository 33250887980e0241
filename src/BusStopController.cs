/*
 * Marks whether a bus or minibus is at this stop using trigger events from objects tagged
 * TriggerBus or TriggerMini, and counts every enter and exit.
 */
using UnityEngine;

public class BusStopController : MonoBehaviour 
{
  //---------------------
  //---["public data"]---
  //---------------------
  public int id;
  public int enters;
  public int exits;
  public bool busArrived;
  public bool miniArrived;
  //---------------------
  //---["methods"]---
  //---------------------
  //--------------------
  public void reset(int index)
  {
    // enters and exits are not cleared here and keep counting across resets.
    id = index;
    busArrived = false;
    miniArrived = false;
  }

  //--------------------
  private void OnTriggerEnter(Collider other) 
  {
    enters++;

    if(other.gameObject.tag == "TriggerBus")  busArrived = true;
    if(other.gameObject.tag == "TriggerMini") miniArrived = true;
  }
  //--------------------
  void OnTriggerExit(Collider other) 
  {
    exits++;

    // Each flag is a single boolean, so the exit of any collider with that tag clears it.
    if(other.gameObject.tag == "TriggerBus")  busArrived = false;
    if(other.gameObject.tag == "TriggerMini") miniArrived = false;
  }
}
