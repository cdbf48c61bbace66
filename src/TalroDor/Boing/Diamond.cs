/*
 * A pickup sitting on a platform. When triggered, it flags its parent Platform, raises the
 * one-diamond event, sends a pooled particle downward, plays a heavy haptic and deactivates
 * itself. Each enable re-arms the collider, kills its tweens and may reposition it sideways.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using MoreMountains.NiceVibrations;

namespace TalroDor.Boing
{
    public class Diamond : MonoBehaviour, ICollision
    {
        public Platform platformParent;
        public Collider m_collider;
        private float max = 1.6f;
        /// <summary>
        /// Returns false on every path; if no Platform parent is found through
        /// GetComponentInParent, nothing is collected.
        /// </summary>
        public bool DOOnTriggerEnter()
        {
            if (platformParent == null)
            {
                platformParent = GetComponentInParent<Platform>();
                if (platformParent == null)
                {
                    return false;
                }
            }

            platformParent.diamondWasActivated = true;
            m_collider.enabled = false;

            ListenerManager.onAdd1Diamond.Invoke();
            ParticleSystem ps = PoolManager.instance.GetDiamondParticle();
            ps.transform.position = gameObject.transform.position;
            ps.gameObject.SetActive(true);
            // The particle drops to the diamond's y minus 9 over 1 s, easing with InBack.
            ps.transform.DOMoveY(gameObject.transform.position.y + 1 - 10, 1.0f).SetEase(Ease.InBack);

            MMVibrationManager.Haptic(HapticTypes.HeavyImpact);

            gameObject.SetActive(false);
            return false;
        }

        private void OnDisable()
        {
            m_collider.enabled = false;
            this.gameObject.SetActive(false);
            transform.DOKill();
            Vector3 a = transform.localPosition;
            a.x = a.x;
            transform.localPosition = a;
        }

        private void OnEnable()
        {
            m_collider.enabled = true;

            transform.DOKill();
            Vector3 a = transform.localPosition;
            a.x = a.x;
            transform.localPosition = a;

            DOMove();

        }

        /// <summary>
        /// Runs only after 50 platforms. The overall odds are 20% × 40% = 8% for a fixed random x,
        /// 12% for a yoyo sweep, and 80% for no change. Offsets scale by the cube's width ratio: a
        /// cube x scale of 2 against a default of 1 turns ±1.6 into ±3.2.
        /// </summary>
        private void DOMove ()
        {
            if (GlobalVariable.platformCount > 50)
            {
                if (Util.GetRandomNumber(0f, 100f) < 20f)
                {
                    if (Util.GetRandomNumber(0f, 100f) < 40f)
                    {
                        Vector3 a = transform.localPosition;
                        a.x = Util.GetRandomNumber(-max, max);
                        a.x *= platformParent.cube.localScale.x / platformParent.defaultScale.x;
                        transform.localPosition = a;
                    }
                    else
                    {
                        Vector3 a = transform.localPosition;
                        float maxCopy = Util.GetRandomNumber(0, max);
                        maxCopy *= platformParent.cube.localScale.x / platformParent.defaultScale.x;

                        // The yoyo path spans the width-scaled range, with 2 s per sweep, looping
                        // forever.
                        a.x = -maxCopy;
                        transform.localPosition = a;
                        transform.DOLocalMoveX(maxCopy, 2.0f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

                    }
                   

                }


            }
        }
    }
}
