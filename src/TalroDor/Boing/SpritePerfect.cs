using UnityEngine;
using DG.Tweening;

namespace TalroDor.Boing
{
    /// <summary>
    /// The perfect circle on a platform: landing inside it is a perfect.
    /// </summary>
    public class SpritePerfect : SpriteScaleCollider
    {
        public override void DOAction(Vector3 position)
        {
            DOSpritePerfectEffect();
            // Hidden before the platform handles the bounce, so the bounce counts as a perfect and
            // not as a landing beside the circle.
            gameObject.SetActive(false);
            ListenerManager.onPerfectSuccess.Invoke(PerfectSuccessType.PERFECT_ON_CIRCLE);
            ListenerManager.onPerfect.Invoke(position);
        }

        /// <summary>
        /// Flashes the platform's perfect effect outward from the circle.
        /// </summary>
        public void DOSpritePerfectEffect()
        {
            Platform platform = GetComponentInParent<Platform>();
            Transform effect = platform.spritePerfectEffect.transform;
            effect.DOKill();
            effect.localScale = Vector3.one;
            effect.gameObject.SetActive(true);
            effect.DOScale(Vector3.one * 2, 0.3f).OnComplete(() => effect.gameObject.SetActive(false));
        }
    }
}
