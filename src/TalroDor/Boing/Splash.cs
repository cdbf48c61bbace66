using UnityEngine;
using DG.Tweening;

namespace TalroDor.Boing
{
    /// <summary>
    /// The ring that spreads where the ball lands, then hides.
    /// </summary>
    public class Splash : MonoBehaviour
    {
        public void DOAnim(Vector3 position)
        {
            transform.DOKill();
            transform.position = position;
            transform.localScale = Vector3.zero;
            gameObject.SetActive(true);
            transform.DOScale(Vector3.one, 0.3f).OnComplete(() => gameObject.SetActive(false));
        }
    }
}
