using UnityEngine;
using TMPro;

/// <summary>
/// Shows its term's translation on the label beside it, with textToAddBefore in front.
/// </summary>
public class TranslateTmpro : MonoBehaviour
{
    public string term;
    public string textToAddBefore = string.Empty;

    public void DOTranslate()
    {
        string translation = AALocalizationManager.instance.Translate(term);
        GetComponent<TextMeshProUGUI>().SetText((textToAddBefore + " " + translation).Trim());
    }
}
