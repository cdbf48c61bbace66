using UnityEngine;

public class DestroyIfAndroid : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// On Android builds, destroys the whole GameObject, not just this component, on its first
		// frame.
#if UNITY_ANDROID
		Destroy (this.gameObject);
#endif
	}
}
