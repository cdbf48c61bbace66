/*
 * Empties its own TextMeshProUGUI text each time ListenerManager's scene-loaded event fires,
 * subscribing in Start.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class ResetTextWhenSceneLoaded : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
        ListenerManager.onSceneLoaded.AddListener(OnSceneLoaded);
    }
	
	void OnSceneLoaded ()
    {
        this.GetComponent<TextMeshProUGUI>().SetText(string.Empty);
	}
}
