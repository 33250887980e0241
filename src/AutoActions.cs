/*
 * Gathers keyboard state into per-frame flags. mapInputs only ORs key readings into the items'
 * down and hold fields, and clear resets them. Callers therefore clear, map, then read within one
 * frame. Arrow keys and their keypad twins set down while held. Letter keys set down only on the
 * press frame and hold while held, and Escape sets down only.
 */
using UnityEngine;

/// <summary>
/// Per-frame action flags; mapInputs only sets flags, so clear must run each frame or they stay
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
  /// <summary>
  /// Zeroed by clear; mapInputs never writes it.
  /// </summary>
  public float turnAuto;

  public AutoActions()
  {
    // Starts with every flag false so a fresh instance reads as no input.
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
    // nav is only ever reset here; mapInputs sets none of its fields.
    nav.spos = Vector2.zero;
    nav.hold = false;

    turnAuto = 0;
  }
  //---------------------
  public void mapInputs()
  {
    // The single | evaluates both key reads, so either the arrow or its keypad key (8, 5, 4, 6)
    // sets the flag.
    if(Input.GetKey(KeyCode.UpArrow   ) |
       Input.GetKey(KeyCode.Keypad8   )) arrowU.down = true;
    if(Input.GetKey(KeyCode.DownArrow ) |
       Input.GetKey(KeyCode.Keypad5   )) arrowD.down = true;   
    if(Input.GetKey(KeyCode.LeftArrow ) |
       Input.GetKey(KeyCode.Keypad4   )) arrowL.down = true;   
    if(Input.GetKey(KeyCode.RightArrow) |
       Input.GetKey(KeyCode.Keypad6   )) arrowR.down = true;

    // GetKeyDown is true only on the frame the key goes down, so down acts as a one-shot press
    // while hold below stays true for as long as the key is held.
    if(Input.GetKeyDown(KeyCode.A)) keyA.down = true;
    if(Input.GetKeyDown(KeyCode.N)) keyN.down = true;
    if(Input.GetKeyDown(KeyCode.L)) keyL.down = true;
    if(Input.GetKeyDown(KeyCode.R)) keyR.down = true;
    if(Input.GetKeyDown(KeyCode.C)) keyC.down = true;
    if(Input.GetKeyDown(KeyCode.D)) keyD.down = true;
    if(Input.GetKeyDown(KeyCode.E)) keyE.down = true;

    if(Input.GetKey(KeyCode.A)) keyA.hold = true;
    if(Input.GetKey(KeyCode.N)) keyN.hold = true;
    if(Input.GetKey(KeyCode.L)) keyL.hold = true;
    if(Input.GetKey(KeyCode.R)) keyR.hold = true;
    if(Input.GetKey(KeyCode.C)) keyC.hold = true;
    if(Input.GetKey(KeyCode.D)) keyD.hold = true;
    if(Input.GetKey(KeyCode.E)) keyE.hold = true;

    if(Input.GetKeyDown(KeyCode.Escape)) keyEsc.down = true;
  }
}
