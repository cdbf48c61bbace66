/*
 * Swings the UI element back and forth about its Z axis with an endless DOTween loop that starts
 * on enable and is removed on disable.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class RotateAnimUI : MonoBehaviour
{

    public RotateMode rotateMode;
	public TextMeshProUGUI tmPro;
	public float rotate_from = 6;
	public float rotate_to = -6;
	public Ease ease = Ease.Linear;
	public LoopType loopType = LoopType.Yoyo;
	public float duration = 1;

    private void OnEnable()
    {
        
        GetComponent<RectTransform>().eulerAngles = Vector3.forward * rotate_from;
        GetComponent<RectTransform>().DOLocalRotate(Vector3.forward *rotate_to, duration,  rotateMode).SetLoops(-1, loopType).SetEase(ease);
    }
    private void OnDisable()
    {
        // The loop set with -1 never ends, so without this kill every re-enable would add another
        // rotation tween on the same RectTransform.
        GetComponent<RectTransform>().DOKill();
    }
}
