using UnityEngine;

public class DestroyIfAndroid : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Destroys the whole GameObject, not just this component, on its first frame.
		Destroy (this.gameObject);
	}
}
