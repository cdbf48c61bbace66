/*
 * Owns the night mode flag, which is kept in PlayerPrefs as 1 or 0, and broadcasts its changes.
 * OnClicked flips the flag, swaps the icon sprite, fades the background to the night color or to
 * the canvas background's current color, and raises the night mode event. Each scene load raises
 * the event again and reapplies the color.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NightModeIconHandler : MonoBehaviour
{
    public static NightModeIconHandler instance;
    public Sprite spriteNight;
    public Sprite spriteSun;
    public Image image;
    public Color colorNight;

    public Color colorSun
    {
        get { return TalroDor.Boing.CanvasBackground.instance.currentColor; }
    }

    public bool NightModeEnabled
    {
        get
        {
            return PlayerPrefs.GetInt("NightModeEnabled", 0) == 1;
        }
        set { PlayerPrefs.SetInt("NightModeEnabled", value ? 1 : 0); }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Inverting the flag first lets OnClicked flip it back, so a saved night mode is kept
        // while its sprite and color are applied.
        if (NightModeEnabled)
        {
            NightModeEnabled = !NightModeEnabled;
            OnClicked();
        }
        ListenerManager.onSceneLoaded.AddListener(OnSceneLoaded);
    }

    void OnSceneLoaded()
    {
        ListenerManager.onNightMode.Invoke(NightModeEnabled);
        DynamicForManagerNightModeHandler.instance.DOChangeColor(NightModeEnabled ? colorNight : colorSun);
    }

    public void OnClicked()
    {
        NightModeEnabled = !NightModeEnabled;
        SetColorFog();
        ListenerManager.onNightMode.Invoke(NightModeEnabled);
    }

    void SetColorFog()
    {
        image.sprite = NightModeEnabled ? spriteNight : spriteSun;
        DynamicForManagerNightModeHandler.instance.DOChangeColor(NightModeEnabled ? colorNight : colorSun);
    }
}
