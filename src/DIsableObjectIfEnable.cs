/*
 * Whenever this component becomes enabled, deactivates objectToDisable, skipping it when
 * unassigned.
 */
using UnityEngine;

public class DIsableObjectIfEnable : MonoBehaviour
{
    public GameObject objectToDisable;

    private void OnEnable()
    {
        if(objectToDisable!=null)
            objectToDisable.SetActive(false);
    }
}
