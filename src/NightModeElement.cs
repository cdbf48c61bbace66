/*
 * Recolors whichever text, image and shadow components share its GameObject to match the night
 * mode flag. Start caches the components, subscribes OnChangeColor to the night mode event and
 * applies the stored state at once. This relies on NightModeIconHandler.instance already being set
 * by that handler's Awake. OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UI.ThreeDimensional;

public class NightModeElement : MonoBehaviour
{
    bool debug = false;
    public bool tmProOutlineEnabled;
    public TextMeshProUGUI tmProUgui;
    public Text text;
    public Image image;
    public UIObject3D uIObject3D;
    public Color32 colorEnabled;
    public Color32 colorDisabled;
    public Color32 colorOutlineEnabled;
    public Color32 colorOutlineDisabled;
    public Color32 colorFaceEnabled;
    public Color32 colorFaceDisabled;
    public Color32 colorShadowEnabled;
    public Color32 colorShadowDisabled;

    void Start()
    {
        tmProUgui = this.GetComponent<TextMeshProUGUI>();
        text = this.GetComponent<Text>();
        image = this.GetComponent<Image>();
        uIObject3D = this.GetComponent<UIObject3D>();
        ListenerManager.onNightMode.AddListener(OnChangeColor);
        OnChangeColor(NightModeIconHandler.instance.NightModeEnabled);
    }

    void OnDestroy()
    {
        ListenerManager.onNightMode.RemoveListener(OnChangeColor);
    }

    /// <summary>
    /// With night mode on, each Disabled color is applied; with it off, each Enabled color is
    /// applied. Components that are absent are skipped.
    /// </summary>
    public void OnChangeColor(bool nightModeEnabled)
    {
        if (tmProUgui)
        {
			if(debug)
			print("tmProUgui - OnChangeColor");			
            tmProUgui.color = nightModeEnabled ? colorDisabled : colorEnabled;
            // Outline and face colors change only when tmProOutlineEnabled is set in the
            // inspector.
            if (tmProOutlineEnabled)
            {
                tmProUgui.outlineColor = nightModeEnabled ? colorOutlineDisabled : colorOutlineEnabled;
                tmProUgui.faceColor = nightModeEnabled ? colorFaceDisabled : colorFaceEnabled;
            }
        }

        if (text)
        {
            text.color = nightModeEnabled ? colorDisabled : colorEnabled;
        }

        if (image)
        {
            image.color = nightModeEnabled ? colorDisabled : colorEnabled;
        }

        // The shadow effect is looked up on every call rather than cached in Start.
        Gamestrap.ShadowEffect shadow = this.GetComponent<Gamestrap.ShadowEffect>();
        if (shadow)
        {
            shadow.effectColor = nightModeEnabled ? colorShadowDisabled : colorShadowEnabled;
        }
    }
}
