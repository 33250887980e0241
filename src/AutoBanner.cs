/*
 * Drives the three text rows of a vehicle's banner. initialize finds the rows under the vehicle
 * object and marks the banner valid only if every lookup succeeded, then picks a display type by
 * object name. updateText, called repeatedly, swaps in a fresh set of three lines from the
 * ThreeLiners source once per interval. handout must supply that source before the first swap is
 * due.
 */
using UnityEngine;
using System;

/// <summary>
/// Holds three text rows under the vehicle's banner; only the ThreeLiner type rotates text, and
/// only when enabled.
/// </summary>
[Serializable]
public class AutoBanner
{
  //---------------------
  //---["data members"]---
  //---------------------  

  [HideInInspector]
  public AutoController ac;
  [HideInInspector]
  public ThreeLiners threels;

  [HideInInspector]
  public AutoBannerRow r1 = new AutoBannerRow();
  [HideInInspector]
  public AutoBannerRow r2 = new AutoBannerRow();
  [HideInInspector]
  public AutoBannerRow r3 = new AutoBannerRow();

  /// <summary>
  /// True only when all three rows and their components were found by loadRows.
  /// </summary>
  public bool  valid;
  public bool  enabled;
  public int    type;
  /// <summary>
  /// Seconds between text swaps; customize sets 5 for the VanGreen vehicle.
  /// </summary>
  public float interval;
  public float timestamp;

  //---------------------
  //---["methods"]---
  //--------------------- 

  public void initialize(AutoController ac)
  {
    this.ac = ac;
    // Rows load first because customize checks valid before choosing a type.
    loadRows();
    customize();
  }
  //--------------------
  public void handout(ThreeLiners threels)
  {
    this.threels = threels;
  }

  //--------------------
  public void updateText()
  {
    if(!enabled) return;

    switch(type)
    {
      case AutoBannerType.ThreeLiner:
      // Example: with interval 5 and timestamp set at initialize time t, the first swap happens on
      // the first call at or after t+5, and timestamp then moves to that call's time.
      if(Time.time - timestamp >= interval)
      {
        timestamp = Time.time;       
        var item = threels.getItem(1);
        setThreeLiner(item.row1,item.row2,item.row3);
      }
      break;
    }
  }
  //--------------------
  private void setThreeLiner(string t1,string t2,string t3)
  {
    r1.tmesh.text = t1;
    r2.tmesh.text = t2;
    r3.tmesh.text = t3;
  }
  //--------------------
  //--------------------
  //---["helper"]---
  //--------------------
  //--------------------
  private void loadRows()
  {
    // Logger tracks failures across the three row loads; resetting first means the failed result
    // covers only this banner.
    Logger.reset();
    r1.logLoadComponents(ac.gob, "Complex/Banner/Row1");
    r2.logLoadComponents(ac.gob, "Complex/Banner/Row2");
    r3.logLoadComponents(ac.gob, "Complex/Banner/Row3");

    if(Logger.failed)
      Debug.Log("WARNING: " + ac.gob.name + 
        " has unexpected Banner structure, failcount: " + Logger.fails);

    valid = !Logger.failed;
  }
  //--------------------
  private void customize()
  {
    switch(ac.gob.name)
    {
      case "VanGreen":
        // valid and enabled must both already be true here, otherwise type, interval and timestamp
        // keep their serialized values.
        if(valid & enabled)
        {
          type     = AutoBannerType.ThreeLiner;
          interval = 5;
          timestamp = Time.time;
        }
      break;
    }
  }
}

[Serializable]
public class AutoBannerRow
{
  public GameObject row;
  public MeshRenderer render;
  public TextMesh tmesh;

  public void logLoadComponents(GameObject autoGob, string pathname)
  {
    var found = Logger.assign(autoGob.transform.FindChild(pathname));
    // Components are looked up only when the child was found; otherwise the row's fields are left
    // as they were.
    if(Logger.ok)
    {
      row = Logger.assign(found.gameObject);
      render = Logger.assign(row.GetComponent<MeshRenderer>());
      tmesh  = Logger.assign(row.GetComponent<TextMesh>());
    }    
  }
}
