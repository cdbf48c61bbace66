/*
 * On Awake, keeps the assigned obj alive across scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    public GameObject obj;

    private void Awake()
    {
        Object.DontDestroyOnLoad(obj);
    }
}
