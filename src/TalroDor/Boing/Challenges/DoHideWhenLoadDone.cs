/*
 * Drives a full-screen fade overlay across scene loads. Start holds the overlay opaque black until
 * build index 1 is active and loaded, then fades it out, and only after that subscribes to the
 * loading and loaded events. Each later load fades the overlay in, white or black by the
 * NightModeEnabled preference. The loaded event finishes that fade, holds, and fades out, blocking
 * touch until fade-out completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using TalroDor.Boing;

public class DoHideWhenLoadDone : MonoBehaviour
{
    public static DoHideWhenLoadDone instance;

    public GameObject canvas;
    public UnityEngine.UI.Image image;
    private Color c;
	/// <summary>
	/// A fixed 0.5 s used by the load fade-in and fade-out; the first-start fade uses its own 1 s
	/// timings.
	/// </summary>
	public float fadeDuration => 0.5f;
    private void Awake()
    {
        c = image.color;
        c.a = 1.0f;
        image.color = c;
    }

    private IEnumerator Start()
    {
        RenderSettings.fog = false;

        canvas.SetActive(true);
        yield return null;
        RenderSettings.fog = false;
        c = Color.black;
        c.a = 1.0f;
        image.color = c;
        while (true)
        {
            // Polls once a frame, forcing the overlay back to opaque black, until build index 1 is
            // the active scene and reports loaded.
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                if (SceneManager.GetActiveScene().isLoaded == true)
                {
                    break;
                }
            }
            canvas.SetActive(true);
            c = Color.black;
            c.a = 1.0f;
            image.color = c; 
            yield return null;
        }

        c = Color.black;
        c.a = 1.0f;
        image.color = c;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        c = Color.black;
        c.a = 1.0f;
        image.color = c;
        DOFadeFirstStart();
    }

    private void DOFadeFirstStart()
    {
        c = Color.black;
        c.a = 1.0f;
        image.color = c;
        // Waits 1 s, then fades to zero over 1 s; on completion it hides the canvas, resets the
        // image to opaque white and attaches the load listeners, so load events before then are
        // not handled.
        image.DOFade(0.0f, 1.0f).OnStart(() =>
        {
        }).SetDelay(1.0f).SetUpdate(true).OnComplete(() =>
        {
            canvas.SetActive(false);
            c = Color.white;
            c.a = 1;
            image.color = c;
            ListenerManager.onSceneLoading.AddListener (OnSceneLoading);
            ListenerManager.onSceneLoaded.AddListener (OnSceneLoaded);
        });
    }

    private void OnSceneLoading()
    {
        RenderSettings.fog = false;
        canvas.SetActive(true);
        image.DOKill();
        c = Color.white;
        // Night mode, stored as int 1, switches the overlay from white to black.
        bool nightModeEnabled = PlayerPrefs.GetInt("NightModeEnabled", 0) == 1;
        
        if (nightModeEnabled)
        {
            c = Color.black;
        }
        
        c.a = 0.0f;

       
        image.color = c;
        canvas.SetActive(true);

        ListenerManager.onAnimFadeInStart.Invoke();

		// GameManager may not continue until the fade-in completes, which sets it back to true.
		if (FindObjectOfType<GameManager> () != null) {
			FindObjectOfType<GameManager> ().SetCanContinueAfterFade (false);
		}
        // SetUpdate(true) runs the tween on unscaled time, so a zero timeScale does not stall it;
        // touch is blocked again on every tween update.
        image.DOFade(1.0f, fadeDuration).SetUpdate(true).SetEase(Ease.Linear).OnUpdate(() => { ListenerManager.doBlockTouch.Invoke(true); }).OnComplete(() =>
        {
            ListenerManager.onAnimFadeInEnd.Invoke();
			if (FindObjectOfType<GameManager> () != null) 
			{
				FindObjectOfType<GameManager> ().SetCanContinueAfterFade (true);
			}
            
        }).OnKill(() =>
        {
        }); ;
    }
	
	private void DOFadeTo(Color color, float alphaFrom, float alphaTo, float aTime, Action onUpdate, Action onStart, Action onEnd)
	{
		StartCoroutine(FadeTo(color, alphaFrom, alphaTo, aTime, onUpdate, onStart, onEnd));
	}

	/// <summary>
	/// t grows by deltaTime/aTime each frame: with aTime 0.5 at 60 fps that is about 0.033 per
	/// frame, about 30 frames before onEnd runs.
	/// </summary>
	private IEnumerator FadeTo(Color color, float alphaFrom, float alphaTo, float aTime, Action onUpdate, Action onStart, Action onEnd)
	{
		color.a = alphaFrom;
		onStart();
		for (float t = 0f; t < 1; t += Time.deltaTime/aTime)
		{
			float alpha = Mathf.Lerp(alphaFrom, alphaTo, t);
			color.a = alpha;
			image.color = color;
			onUpdate();
			yield return null;
		}
		onEnd();
	}

    private void OnSceneLoaded()
    {
        RenderSettings.fog = false;
        canvas.SetActive(true);
        image.DOKill();

        // Finishes an interrupted fade-in in time proportional to the alpha left: at alpha 0.4 it
        // takes 0.5 × 0.6 = 0.3 s, then fades out.
        if (image.color.a < 1.0f)
        {
            image.DOFade(1.0f, fadeDuration * (1.0f - image.color.a)).SetUpdate(true).SetEase(Ease.Linear).OnUpdate(() => { ListenerManager.doBlockTouch.Invoke(true); }).OnComplete(() =>
            {
                ListenerManager.doBlockTouch.Invoke(true); 
                c = image.color;
                c.a = 1.0f;
                image.color = c;
                ListenerManager.onAnimFadeInEnd.Invoke();
                DOFadeOut();
            });
        }
        else
        {
            DOFadeOut();
        }
    }

    /// <summary>
    /// Restarts from full alpha in the night-mode color, holds for 0.5 × 2 + 0.2 = 1.2 s, then
    /// fades to zero over 0.5 s; only completion hides the canvas and releases touch.
    /// </summary>
    private void DOFadeOut()
    {
        c = Color.white;
        bool nightModeEnabled = PlayerPrefs.GetInt("NightModeEnabled", 0) == 1;
        
        if (nightModeEnabled)
        {
            c = Color.black;
        }
        
        c.a = 1.0f;
        
        image.color = c;
        
        image.DOKill();
        ListenerManager.onAnimFadeOutStart.Invoke();
        ListenerManager.doBlockTouch.Invoke(true);
		image.DOFade(0.0f, fadeDuration).SetDelay(fadeDuration * 2f + 0.2f).OnUpdate(() => { ListenerManager.doBlockTouch.Invoke(true); }).OnComplete(() =>
        {
            c.a = 0.0f;
            image.color = c;
            ListenerManager.onAnimFadeOutEnd.Invoke();
            canvas.SetActive(false);
            ListenerManager.doBlockTouch.Invoke(false);
        }).SetUpdate(true).SetEase(Ease.Linear);
    }
}


namespace TalroDor.Boing.Challenges
{
	public class FillImageChallenge : MonoBehaviour {
	}
}
