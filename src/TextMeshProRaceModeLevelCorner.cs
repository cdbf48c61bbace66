/*
 * Keeps a corner label reading "RACE" plus the race level while race mode is on, and refreshes it
 * on race-mode clicks, game start, scene loading and scene loaded. Start waits frame by frame
 * until ListenerManager.instance exists, then subscribes, and OnDestroy removes the same four
 * listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TextMeshProRaceModeLevelCorner : MonoBehaviour
{
    public TextMeshProUGUI textMeshProUGUI;

    // Use this for initialization
    IEnumerator Start () {
        while (ListenerManager.instance == null) {
            yield return null;
        }
        ListenerManager.onRaceModeClicked.AddListener(OnRaceModeClicked);
        ListenerManager.onGameStart.AddListener(Refresh);
        ListenerManager.onSceneLoaded.AddListener(Refresh);
        ListenerManager.onSceneLoading.AddListener(Refresh);
        Refresh ();  
    }

    void OnDestroy()
    {
        ListenerManager.onRaceModeClicked.RemoveListener(OnRaceModeClicked);
        ListenerManager.onGameStart.RemoveListener(Refresh);
        ListenerManager.onSceneLoaded.RemoveListener(Refresh);
        ListenerManager.onSceneLoading.RemoveListener(Refresh);
    }

    /// <summary>
    /// The bool argument is ignored; Refresh reads GlobalVariable.isRaceMode instead.
    /// </summary>
    void OnRaceModeClicked(bool b)
    {
        Refresh ();
    }

    private void Refresh(){
        // Outside race mode the text is left as it was, not cleared.
        if (GlobalVariable.isRaceMode) {
            textMeshProUGUI.SetText ("RACE " + GlobalVariable.RACE_LEVEL);   
        }
    }

}
