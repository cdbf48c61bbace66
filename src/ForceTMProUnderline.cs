using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif


public class ForceTMProUnderline : MonoBehaviour
{
    public TMPro.TextMeshProUGUI text;

    [ContextMenu("Do Awake")]
    void Awake() {

        if(text==null)
            text = GetComponent<TMPro.TextMeshProUGUI>();

        if(text==null)
            return;

        text.fontStyle = TMPro.FontStyles.Underline;
    }   
}
