/*
 * Keeps a single player rig that persists across scenes and is reachable through the static
 * instance set in Awake. Start detaches the sphere so it survives scene loads, then waits for an
 * A/B-testing singleton and one more frame. After that it reads night mode, subscribes to its
 * changes and sets the follow speed. The speedUpParticle property picks the night or normal effect
 * from isNightMode. Reset stops tweens and returns every transform to its origin pose.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalroDor.Boing
{
    public class Player : MonoBehaviour
    {
        public static Player instance;
        public Transform transform;
        public SmoothTransformConstraint m_SmoothTransformConstraint;
        public Transform playerSphere;
        public Transform playerShadow;
        public Transform characterTransform;
        public bool isNightMode;

        public GameObject speedUpParticleNORMAL;
        public GameObject speedUpParticleNIGHT;
        public GameObject speedUpParticle
        {
            get
            {
                if (isNightMode)
                {
                    return speedUpParticleNIGHT;
                }
                else
                {
                    return speedUpParticleNORMAL;
                }
            }
        }

        private void Awake() {
            instance = this;
            // Which object this resolves to depends on isNightMode, but the next two lines hide
            // both variants anyway.
            speedUpParticle.SetActive(false);
            speedUpParticleNORMAL.SetActive(false);
            speedUpParticleNIGHT.SetActive(false);
        }

        IEnumerator Start()
        {
            ListenerManager.onSceneLoaded.AddListener(OnSceneLoaded);
            // Unparenting comes first because DontDestroyOnLoad keeps only root objects alive.
            playerSphere.parent = null;
            DontDestroyOnLoad(playerSphere.gameObject);

            while (VoodooSauceABTesting.instance == null)
            {
                yield return null;
            }
            // The extra frame runs before NightModeIconHandler.instance is read on the next line.
            yield return null;

            isNightMode = NightModeIconHandler.instance.NightModeEnabled;
            ListenerManager.onNightMode.AddListener(OnChangeColor);

            if (Debug.instance.FORCE_ACTIVATE_TOUCHV3)
            {
                // With the touch-v3 debug flag on, the constraint follows slightly slower than the
                // default 0.02.
                m_SmoothTransformConstraint.positionSpeed = 0.0166666683f;
            }
            else
            {
                m_SmoothTransformConstraint.positionSpeed = 0.02f;
            }
        }

        public void OnChangeColor(bool nightModeEnabled)
        {
            isNightMode = nightModeEnabled;
            // Both effects are hidden so the old mode's particle doesn't stay visible once
            // speedUpParticle points at the other one.
            speedUpParticleNORMAL.SetActive(false);
            speedUpParticleNIGHT.SetActive(false);
        }

        public void KillAllTween() {
            playerSphere.DOKill();
            playerShadow.DOKill();
            characterTransform.DOKill();
        }

        void OnSceneLoaded() {
        }

        public void Reset()
        {
            // Tweens are killed first so running animations cannot overwrite the positions set
            // below.
            KillAllTween();
            transform.position = Vector3.zero;
            // This is a world-space offset, so the shadow ends 0.618 units below the origin.
            playerShadow.transform.position = Vector3.down * 0.618f;
            playerShadow.localScale = Vector3.one * 0.08f;
            playerShadow.gameObject.SetActive(true);
            playerSphere.transform.position = Vector3.zero;
            playerSphere.transform.localScale = Vector3.one;
            characterTransform.transform.position = Vector3.zero;
            characterTransform.transform.localScale = Vector3.one;

            playerSphere.transform.rotation = Quaternion.identity;
            transform.rotation = Quaternion.identity;
            characterTransform.transform.rotation = Quaternion.identity;
        }
    }
}
