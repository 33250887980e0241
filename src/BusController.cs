/*
 * Runs one bus each frame. start wires the shared AutoController into the engine, exhaust, doors,
 * passengers and router. update then feeds input, acts on it and advances every part. Input
 * reaches the bus only while it is the selected vehicle, and only the D key (doors) and E key
 * (engine) are used.
 */
using UnityEngine;

public class BusController : MonoBehaviour 
{
  //---------------------
  //---["data members"]---
  //---------------------
  public AutoController  ac;
  public SceneController sc;
  public AutoActions actions = new AutoActions();
  public BusDoorTrigger doorTrigger;

  public AutoEngine engine = new AutoEngine();
  public AutoExhaust exhaust = new AutoExhaust();
  public BusDoors doors       = new BusDoors();
  public BusPeople people     = new BusPeople();
  public SceneRouter router   = new SceneRouter();
  //---------------------
  //---["methods"]---
  //---------------------
  //--------------------
  public void start(AutoController acon)
  {
    // sc is not set here, so it must already be assigned before start, since router.init uses it.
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

    doors.load(gameObject);
    // load must precede reset and animate because animate reads the door nodes that load creates.
    doors.reset();
    people.loadComps();

    router.init(sc, gameObject);
  }

  //--------------------
  public void update(AutoSelector asel, AutoActions aa)
  {
    feedActions(asel, aa);
    executeActions();
    updateFrame();
  }

  //--------------------
  //--------------------
  //---["helper"]---
  //--------------------
  //--------------------

  private void feedActions(AutoSelector asel, AutoActions aa)
  {    
    // Clearing first drops last frame's flags, so an unselected bus sees no presses at all.
    actions.clear();
    if(ac.id == asel.id)
    {
      actions.keyD.down |= aa.keyD.down;
      actions.keyE.down |= aa.keyE.down;
    }
  }
  //--------------------
  private void executeActions()
  {
    if(actions.keyD.down)
    {
      doors.nextState();
    }    
    if(actions.keyE.down)
    {
      // The engine consumes this request in updateState during updateFrame below.
      engine.stateChange = true;
    }
  }
  //--------------------
  private void updateFrame()
  {
    // updateState runs before animate so a state entered this frame has already set the speed that
    // animate moves the angle by.
    doors.updateState();
    doors.animate();

    engine.updateState();
    engine.updateTimer();
    engine.updateSounds();
     
    exhaust.updateSmokes();    
    router.findNextGoal(SceneGoalType.BusStop);
    router.updateFoundGoal(SceneGoalType.BusStop);
  }
}
