using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif



	public class DisableIfOlddevice : MonoBehaviour {
	public Behaviour script;
	void OnEnable(){
		if(script!=null)
			script.enabled = !AAUtils.isOldDevice();
		else
			GetComponent<BeautifyEffect.Beautify>().enabled = !AAUtils.isOldDevice();
	}
			
			
}
