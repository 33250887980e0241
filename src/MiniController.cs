using UnityEngine;

/// <summary>
/// Drives a small vehicle each frame: key E toggles its engine, then the engine and the exhaust
/// update. The bus motor sounds are the only motor sounds there are.
/// </summary>
public class MiniController : MonoBehaviour 
{
  public AutoController ac;
  public AutoActions actions = new AutoActions();

  public AutoEngine engine = new AutoEngine();
  public AutoExhaust exhaust = new AutoExhaust();

  public void start(AutoController acon)
  {
    ac = acon;
    engine.initialize(ac);
    engine.initTimings(0);
    engine.initSounds(Sounds.BusMotorStart11,
                      Sounds.BusMotorStart12,
                      Sounds.BusMotorIdling10,
                      Sounds.BusMotorRunning10,
                      Sounds.BusMotorStop10,
                      Sounds.BusMotorBraking10);
    exhaust.init(ac);
  }

  public void update(AutoSelector asel, AutoActions aa)
  {
    actions.clear();
    if(ac.id == asel.id)
    {
      actions.keyE.down |= aa.keyE.down;
    }
    if(actions.keyE.down)
    {
      engine.stateChange = true;
    }

    engine.updateState();
    engine.updateTimer();
    engine.updateSounds();

    exhaust.updateSmokes();
  }
}
