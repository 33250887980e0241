/*
 * Component that ties a trigger object to its AutoController through a single reference.
 */
using UnityEngine;

public class AutoTrigger : MonoBehaviour
{
  //---------------------
  //---["data members"]---
  //---------------------  

  public AutoController ac;
}
