/*
 * Empty MonoBehaviour base that the home, item and mission controllers derive from.
 */
using UnityEngine;

public class ObjectController : MonoBehaviour {
}
