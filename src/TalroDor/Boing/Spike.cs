using UnityEngine;
using DG.Tweening;

namespace TalroDor.Boing
{
    /// <summary>
    /// The spikes a platform can carry; their colour follows the platform's.
    /// </summary>
    public class Spike : MonoBehaviour
    {
        public Transform spikeContainer;
        public Collider m_collider;
        public Renderer m_meshRenderer;

        public void Reset()
        {
            spikeContainer.DOKill();
            spikeContainer.localScale = Vector3.one;
        }

        /// <summary>
        /// Sinks the spikes, then hides them.
        /// </summary>
        public void HideMe()
        {
            spikeContainer.DOKill();
            spikeContainer.DOScale(Vector3.zero, 0.2f).OnComplete(() => gameObject.SetActive(false));
        }

        public void DOColorUpdate()
        {
            m_meshRenderer.material.color = GetComponentInParent<Platform>().GetMaterial().color;
        }
    }
}
