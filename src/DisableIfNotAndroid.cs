/*
 * A component whose Awake is empty, so it does nothing at runtime.
 */
using UnityEngine;

public class DisableIfNotAndroid : MonoBehaviour
{

    void Awake()
    {
    }
}
