/*
 * Tracks passengers on board. addSubGuy takes one guy in when given a controller and lets the last
 * one out when given null. updateComps then shows one seat mesh per passenger. All seat meshes
 * come from the BusYellow object found by name.
 */
using System;
using UnityEngine;

[Serializable]
public class BusGuy
{
  public GameObject gob;
  public MeshRenderer render;
  public GuyController gc;
}

[Serializable]
public class BusPeople
{
  public int capacity = 10;
  public int count;
  public BusGuy[] guys;

  /// <summary>
  /// -1 never equals a real count, so the first updateComps always applies visibility.
  /// </summary>
  int    count0 = -1;
  float timestamp;

  //--------------------
  public bool leaveFlow()
  {
    // Becomes true more than half a second after the last addSubGuy call, which spaces out
    // boardings and exits.
    return Time.time > timestamp + 0.5f;
  }

  public void addSubGuy(GuyController gc)
  {
    // add a guy?
    if(gc != null & count < capacity)
    {
      guys[count].gc = gc;
      count++;
      Sounds.play(Sounds.BusGuyEnters10);
    }

    // remove a guy?
    if(gc == null & count > 0)
    {
      // gc is null here, so the last occupied slot is emptied.
      guys[count-1].gc = gc;
      count--;
      Sounds.play(Sounds.BusGuyLeaves10);
    }

    // Updated on every call, even when the bus was full or empty and nothing changed.
    timestamp = Time.time;
    updateComps();
  }

  public void loadComps()
  {
    // Every seat gets an entry; seats past the number of People children have no mesh.
    guys = new BusGuy[capacity];

    var bus = GameObject.Find("BusYellow/Complex/People");
    for(int i=0; i<capacity; i++)
    {
      guys[i] = new BusGuy();
      if(i >= bus.transform.childCount) continue;
      guys[i].gob    = bus.transform.GetChild(i).gameObject;
      guys[i].render = guys[i].gob.GetComponent<MeshRenderer>();
    }
    updateComps();
  }

  public void updateComps()
  {
    if(count == count0) return;

    count0 = count;
    for(int i=0; i<capacity; i++)
      if(guys[i].render != null) guys[i].render.enabled = i < count;
  }
}
