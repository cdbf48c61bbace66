/*
 * While enabled, endlessly pulses the scale between 1 and 1.2 on unscaled time; disabling resets
 * the scale and kills the tween.
 */
using UnityEngine;
using DG.Tweening;
public class AnimateGiftPanelImage : MonoBehaviour {
	void OnEnable()
	{
		transform.localScale = Vector2.one;
		transform.DOScale (Vector2.one * 1.2f, 0.3f).SetLoops (-1, LoopType.Yoyo).SetUpdate (true);
	}
	void OnDisable()
	{
		transform.localScale = Vector2.one;
		transform.DOKill ();
	}
}
