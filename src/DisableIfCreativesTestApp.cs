/*
 * An empty component class with no fields, methods or behavior.
 */
using UnityEngine;

public class DisableIfCreativesTestApp : MonoBehaviour {
}
