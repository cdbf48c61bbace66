/*
 * Keeps its CanvasGroup dimmed and non-interactive until a rewarded video can be shown. OnEnable
 * finds the group, or deactivates the object if it has none. It then starts a coroutine that waits
 * for VoodooHelper.instance and polls VoodooSauce.IsRewardedVideoAvailable each frame. OnDisable
 * stops the polling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CanvasGroupRewardedVideoAvailable : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public bool enabledInEditor = true;

    void OnEnable()
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        if (canvasGroup == null)
        {
            gameObject.SetActive(false);
            return;
        }

        StartCoroutine(COOnEnable());
        
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator COOnEnable()
    {

        while (true)
        {
            if (VoodooHelper.instance != null)
                break;

            yield return null;
        }

        bool enabledButton = false;

        // The loop exits on the first frame a video is available and leaves the group fully
        // visible. It only dims again if the object is re-enabled.
        while (!enabledButton)
        {
            enabledButton = VoodooSauce.IsRewardedVideoAvailable();

            if (enabledButton == true)
            {
                canvasGroup.alpha = 1;
                canvasGroup.blocksRaycasts = true;
                canvasGroup.interactable = true;

            }
            else
            {
                // While no video is available: half alpha, no raycasts and no interaction.
                canvasGroup.alpha = 0.5f;
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;
            }


            yield return null;
        }
    }
}
