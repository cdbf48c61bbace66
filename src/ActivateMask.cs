/*
 * On Start, sets a Mask's enabled state from enabledMe, falling back to this object's own Mask and
 * doing nothing if none is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivateMask : MonoBehaviour {
	public Mask mask;
	public bool enabledMe = true;
	void Start () {
		if (mask == null) {
			mask = GetComponent<Mask> ();
		}
		if (mask == null) {
			return;
		}
		mask.enabled = enabledMe;
	}
}
