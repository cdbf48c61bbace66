/*
 * Deactivates its game object and clears the text's mesh whenever ListenerManager's fade-in-end
 * event fires. Awake first turns culling off on the text, then subscribes; OnDestroy removes the
 * listener.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using DG.Tweening;

namespace TalroDor.Boing
{
    public class PoolManagerElementTextMeshProScore : MonoBehaviour
    {
        public TextMeshPro textMeshPro;
        void Awake ()
        {
            textMeshPro.enableCulling = false;
            ListenerManager.onAnimFadeInEnd.AddListener(onAnimFadeInEnd);
        }

        void OnDestroy ()
        {
            ListenerManager.onAnimFadeInEnd.RemoveListener(onAnimFadeInEnd);
        }

        void onAnimFadeInEnd()
        {
            gameObject.SetActive(false);
            textMeshPro.ClearMesh();
        }
    }
}
