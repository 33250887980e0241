/*
 * Declares an empty MonoBehaviour component type with no fields or behaviour.
 */
using UnityEngine;

public class CarController : MonoBehaviour {
}
