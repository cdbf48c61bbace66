/*
 * On each ListenerManager fade-in-end event, deactivates its game object and clears the referenced
 * particle system; the listener added in Awake is removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
namespace TalroDor.Boing
{
    public class PoolManagerElementExplosionParticle : MonoBehaviour
    {
        public ParticleSystem particle;
        void Awake ()
        {
            ListenerManager.onAnimFadeInEnd.AddListener(onAnimFadeInEnd);
        }

        void OnDestroy ()
        {
            ListenerManager.onAnimFadeInEnd.RemoveListener(onAnimFadeInEnd);
        }

        void onAnimFadeInEnd()
        {
            gameObject.SetActive(false);
            particle.Clear();
        }
    }
}
