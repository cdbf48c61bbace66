/*
 * Removes its own GameObject as soon as Start runs, so any object carrying this component is
 * discarded on its first frame.
 */
using TalroDor.Menu;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalroDor.Boing.Test
{
    public class CanvasTextCreativesAds : MonoBehaviour
    {
        void Start()
        {
            Destroy(gameObject);
        }
    }
}
