/*
 * Unity component that kills DOTween tweens targeting its transform whenever it is disabled.
 */
using UnityEngine;
using DG.Tweening;


public class ButtonShaker : MonoBehaviour
{
    private void OnEnable()
    {
        DOShake();
    }
    private void DOShake(){

    }
    private void OnDisable()
    {
        transform.DOKill();
    }
}
