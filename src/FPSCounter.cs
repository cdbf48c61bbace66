using System.Collections;
using UnityEngine;

/// <summary>
/// Measures frames per second averaged over each frequency-second window.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    public static FPSCounter instance;
    public int FramesPerSec;
    public float frequency = 5f; // The update frequency of the fps

    void Awake()
    {
        // Last instance to wake becomes the shared one.
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(FPS());
    }

    IEnumerator FPS()
    {
        // Infinite loop executed every "frequency" seconds.
        while (true)
        {
            //Update the fps
            int lastFrameCount = Time.frameCount;
            // Real time is used so the rate stays correct when timeScale changes.
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;
            // Frames counted divided by real seconds elapsed, rounded, e.g. 150 frames in 5 s
            // gives 30.
            FramesPerSec=Mathf.RoundToInt(frameCount / timeSpan);
        }
    }
}
