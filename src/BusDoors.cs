/*
 * Moves a pair of bus doors through Closed, Opening, Open and Closing using an AutoTimer whose
 * value runs from 0 (shut) to PI (fully open). nextState only records a request. updateState
 * consumes it once per call and reacts to gate hits, playing sounds and snapping to rest states.
 * animate then advances the timer and turns the value into hinge angles. A request made while
 * moving reverses direction.
 */
using System;
using UnityEngine;

[Serializable]
public class BusDoors
{
  /// <summary>
  /// Indexes into node; load creates exactly two entries, so these must stay 0 or 1.
  /// </summary>
  public int piv1 = 0;
  public int piv2 = 1;
  public BusDoorNode[] node;  
  public AutoTimer angle = new AutoTimer();
  public BusDoorsState state;

  bool stateChange;

  public void reset()
  {
    const float limit = Mathf.PI;
    float anim = limit * 0.82f;

    // Gates sit at 0, PI*0.25, PI*0.82 and PI. Gates 0 and 8 end the closing and opening moves,
    // and gates 2 and 1 trigger the second opening and closing sounds.
    angle.setGate(0,            0, -1);
    angle.setGate(1, limit * 0.25f, -1);
    angle.setGate(2,          anim,  1);
    angle.setGate(8, limit       ,  1);

    angle.update();

    // Drops any pending request so the doors start Closed and idle.
    stateChange = false;
    gotoState(BusDoorsState.Closed);
  }
  //--------------------
  public void nextState()
  {
    stateChange = true;
  }

  //--------------------
  public void updateState()
  {
    // Branching on the state captured before any change means a state entered in this call is not
    // processed again, so one request from Closed goes only to Opening and does not also reverse
    // it.
    BusDoorsState sta0 = state;
    bool schange = stateChange;
    stateChange = false;

    if((sta0 == BusDoorsState.Closed) & schange) gotoState(BusDoorsState.Opening);

    if(sta0 == BusDoorsState.Opening)
    {
      if(schange) gotoState(BusDoorsState.Closing);
      // If a request and this gate hit fall in the same call, this later gotoState wins and the
      // doors end Open.
      if(angle.gate[8].hit) gotoState(BusDoorsState.Open);

      if(angle.gate[2].hit) Sounds.play(Sounds.BusDoorsOpen12, 0.6f);
    }

    if((sta0 == BusDoorsState.Open) & schange) gotoState(BusDoorsState.Closing);

    if(sta0 == BusDoorsState.Closing)
    {
      if(schange) gotoState(BusDoorsState.Opening);
      if(angle.gate[0].hit) gotoState(BusDoorsState.Closed);

      if(angle.gate[1].hit) Sounds.play(Sounds.BusDoorsClose12, 1);
    }
  }

  //--------------------
  //--------------------
  //---["helper"]---
  //--------------------
  //--------------------

  private void gotoState(BusDoorsState sta)
  {
    const float sp = 2.0f;

    state = sta;

    if(sta == BusDoorsState.Closed)
    {
      // Rest states snap the value to the end gate and stop, so any overshoot past the gate is
      // discarded.
      angle.value = angle.gate[0].pos;
      angle.speed = 0;
    }

    if(sta == BusDoorsState.Opening) 
    {
      angle.speed = sp;
      Sounds.play(Sounds.BusDoorsOpen11, 1);
    }

    if(sta == BusDoorsState.Open)
    {
      angle.value = angle.gate[8].pos;
      angle.speed = 0;
    }

    if(sta == BusDoorsState.Closing)
    {
      angle.speed = -sp;
      Sounds.play(Sounds.BusDoorsClose11, 1);
    }

    angle.update();
  }

  //--------------------
  public void animate()
  {
    var range   = Mathf.PI * 0.5f;
    angle.move();

    // Example: at value 0, piv1 gets sin(-PI/2)*45+45 = 0 and piv2 gets sin(PI/2)*45-45 = 0; at PI
    // they get 90 and -90, so the two leaves swing in opposite directions.
    node[piv1].ay = Mathf.Sin(angle.value - range) * 45 + 45;
    node[piv2].ay = Mathf.Sin(angle.value + range) * 45 - 45;

    node[piv1].apply();
    node[piv2].apply();
  }

  public void load(GameObject gob)
  {
    node     = new BusDoorNode[2];    
    // BusDoorNode is a struct, so calling reset through the array index changes the stored element
    // itself.
    node[piv1].reset(gob.transform.Find("Complex/Doors/Piv1").gameObject);
    node[piv2].reset(gob.transform.Find("Complex/Doors/Piv2").gameObject); 
  }
}

[Serializable]
public struct BusDoorNode
{
  public GameObject gob;
  public float ay;

  public void reset(GameObject gob)
  {
    this.gob = gob;
    ay = 0;
  }

  public void apply()
  {
    gob.transform.localEulerAngles = new Vector3(0, ay, 0);
  }
}
