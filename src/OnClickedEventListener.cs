/*
 * Reports clicks on this object's Button to analytics under the GameObject's name, and does
 * nothing without a Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnClickedEventListener : MonoBehaviour
{

    Button b;

    private void Awake()
    {
        b = GetComponent<Button>();
    }

    private void Start()
    {
        if (b == null)
        {
            return;
        }

        b.onClick.AddListener(OnClicked);
        // Also sends one report at start, before any click.
        OnClicked();
    }

    private void OnDestroy()
    {
        if (b == null)
        {
            return;
        }

        b.onClick.RemoveListener(OnClicked);
    }

    private void OnClicked()
    {
        EventManager.OnClicked(name);
    }
}
