/*
 * On Awake, pins this RectTransform's anchoredPosition to the stored myPos; context-menu commands
 * reapply it or capture the current position into myPos.
 */
using UnityEngine;

public class ForceRectransformPosition : MonoBehaviour
{
    public Vector3 myPos;
    private void Awake()
    {
        ForcePosition();
    }

    [ContextMenu("ForcePosition")]
    public void ForcePosition ()
    {
        // anchoredPosition is a Vector2, so myPos.z is dropped here, and SaveCurrentPosition
        // stores z as 0.
        GetComponent<RectTransform>().anchoredPosition = myPos;
    }

    [ContextMenu("SaveCurrentPosition")]
    public void SaveCurrentPosition()
    {
        myPos = GetComponent<RectTransform>().anchoredPosition;
    }
}
