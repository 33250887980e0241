/*
 * Component that tags a scene object with an id, an ObjectType, a label and an ObjectController.
 */
using UnityEngine;


public class ObjectInfo : MonoBehaviour {
    public int id;
    public ObjectType type;
    public string label;
    public ObjectController oc;
}
