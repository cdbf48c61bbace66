using UnityEngine;

public static class AAUtils
{
    /// <summary>
    /// A device measured below this frame rate counts as old.
    /// </summary>
    const int oldDeviceFramesPerSec = 30;

    /// <summary>
    /// 0 to 99, so "&lt; 30" is true 30% of the time.
    /// </summary>
    public static int GetRandom100()
    {
        return Random.Range(0, 100);
    }

    /// <summary>
    /// Read from the FPS counter; before its first measurement nothing counts as old.
    /// </summary>
    public static bool isOldDevice()
    {
        if (FPSCounter.instance == null || FPSCounter.instance.FramesPerSec <= 0)
            return false;

        return FPSCounter.instance.FramesPerSec < oldDeviceFramesPerSec;
    }

    public static void SetFrameRate()
    {
        Application.targetFrameRate = 60;
    }
}
