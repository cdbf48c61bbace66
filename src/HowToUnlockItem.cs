/*
 * Component that only exposes a UI Text for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToUnlockItem : MonoBehaviour
{
    public Text text;
}
