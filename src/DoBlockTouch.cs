/*
 * While enabled, raises doBlockTouch with true every frame, then once with false on disable.
 */
using UnityEngine;
using TalroDor.Boing;

public class DoBlockTouch : MonoBehaviour
{
    void Update ()
    {
        ListenerManager.doBlockTouch.Invoke(true);
    }

    private void OnDisable()
    {
        ListenerManager.doBlockTouch.Invoke(false);
    }
}
