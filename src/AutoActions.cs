using UnityEngine;

/// <summary>
/// Per-frame action flags; mapInputs only ORs flags in, so clear must run each frame or they stay
/// set.
/// </summary>
public class AutoActions
{
  public AutoActionItem arrowL;
  public AutoActionItem arrowR;
  public AutoActionItem arrowU;
  public AutoActionItem arrowD;
  public AutoActionItem keyA;
  public AutoActionItem keyL;
  public AutoActionItem keyN;
  public AutoActionItem keyR;
  public AutoActionItem keyC;
  public AutoActionItem keyD;
  public AutoActionItem keyE;
  public AutoActionItem keyEsc;
  public AutoActionItem nav;
  public float turnAuto;

  public AutoActions()
  {
    clear();
  }
  //---------------------
  public void clear()
  {
    arrowL.down = false;
    arrowR.down = false;
    arrowU.down = false;
    arrowD.down = false;
    keyA.down = false;
    keyA.hold = false;
    keyL.down = false;
    keyL.hold = false;
    keyN.down = false;
    keyN.hold = false;
    keyR.down = false;
    keyR.hold = false;
    keyC.down = false;
    keyC.hold = false;
    keyD.down = false;
    keyD.hold = false;
    keyE.down = false;
    keyE.hold = false;
    keyEsc.down = false;
    nav.down = false;
    nav.spos = Vector2.zero;
    nav.hold = false;

    turnAuto = 0;
  }
  //---------------------
  public void mapInputs()
  {
    var ac = true;

    // Arrows and keypad 8/5/4/6 map to the same action; these stay set for as long as the key is
    // held.
    if(Input.GetKey(KeyCode.UpArrow   ) |
       Input.GetKey(KeyCode.Keypad8   )) arrowU.down |= ac;
    if(Input.GetKey(KeyCode.DownArrow ) |
       Input.GetKey(KeyCode.Keypad5   )) arrowD.down |= ac;   
    if(Input.GetKey(KeyCode.LeftArrow ) |
       Input.GetKey(KeyCode.Keypad4   )) arrowL.down |= ac;   
    if(Input.GetKey(KeyCode.RightArrow) |
       Input.GetKey(KeyCode.Keypad6   )) arrowR.down |= ac;

    // down is set only on the frame the key is pressed, while hold is set on every frame it stays
    // held.
    if(Input.GetKeyDown(KeyCode.A)) keyA.down |= ac;
    if(Input.GetKeyDown(KeyCode.N)) keyN.down |= ac;
    if(Input.GetKeyDown(KeyCode.L)) keyL.down |= ac;
    if(Input.GetKeyDown(KeyCode.R)) keyR.down |= ac;
    if(Input.GetKeyDown(KeyCode.C)) keyC.down |= ac;
    if(Input.GetKeyDown(KeyCode.D)) keyD.down |= ac;
    if(Input.GetKeyDown(KeyCode.E)) keyE.down |= ac;

    if(Input.GetKey(KeyCode.A)) keyA.hold |= ac;
    if(Input.GetKey(KeyCode.N)) keyN.hold |= ac;
    if(Input.GetKey(KeyCode.L)) keyL.hold |= ac;
    if(Input.GetKey(KeyCode.R)) keyR.hold |= ac;
    if(Input.GetKey(KeyCode.C)) keyC.hold |= ac;
    if(Input.GetKey(KeyCode.D)) keyD.hold |= ac;
    if(Input.GetKey(KeyCode.E)) keyE.hold |= ac;

    if(Input.GetKeyDown(KeyCode.Escape)) keyEsc.down |= ac;
  }
}
