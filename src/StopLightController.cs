using UnityEngine;

/// <summary>
/// One stop light: its children are the lights, and one of them shows at a time, each for
/// phaseTime seconds in turn.
/// </summary>
public class StopLightController : MonoBehaviour 
{
  public int id;
  public int phase;
  public float phaseTime = 3f;
  public float timestamp;

  public void start(int index)
  {
    id = index;
    phase = 0;
    timestamp = Time.time;
    showPhase();
  }

  public void updateFrame()
  {
    if(Time.time - timestamp >= phaseTime)
    {
      timestamp = Time.time;
      phase = (phase + 1) % transform.childCount;
      showPhase();
    }
  }

  private void showPhase()
  {
    for(int i = 0; i < transform.childCount; i++)
      transform.GetChild(i).GetComponent<Renderer>().enabled = (i == phase);
  }
}
