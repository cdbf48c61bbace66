/*
 * Holds a scene-wide instance, set in Awake, that forwards keys to I2 Localization and returns
 * their translations.
 */
using I2.Loc;
using UnityEngine;

public class AALocalizationManager : MonoBehaviour {

    public static AALocalizationManager instance;

    public bool ENABLE_LOCALIZATION = true;

	void Awake () {
        instance = this;
        ENABLE_LOCALIZATION = true;
    }

    public string Translate(string s)
    {
        return LocalizationManager.GetTranslation(s);
    }
	
}
