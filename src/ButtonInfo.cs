/*
 * Component that tags a scene object with a numeric id and a ButtonType.
 */
using UnityEngine;

public class ButtonInfo : MonoBehaviour {
    public int id;
    public ButtonType type;
}
