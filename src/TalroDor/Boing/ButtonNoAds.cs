/*
 * Shows the no-ads purchase button only to users who are not premium. OnEnable and Start both run
 * the check. For premium users it deactivates and destroys the object. For others it starts a
 * coroutine that waits for VoodooHelper.instance and its purchaser initialization, then decides
 * again. OnClicked buys Purchaser.kProductIDNonConsumable, and OnDisable and OnDestroy stop the
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.Boing
{
    public class ButtonNoAds : MonoBehaviour
    {
        private void OnEnable()
        {
            CheckIfNeedToBeDestroy();
        }

        private void CheckIfNeedToBeDestroy()
        {
            if (VoodooSauce.IsPremium())
            {
                if (this.gameObject != null)
                {
                    this.gameObject.SetActive(false);
                    Destroy(this.gameObject);
                }
                
            }
            else
            {
                StartCoroutine(CheckIfPurchaserEnabled());
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        IEnumerator CheckIfPurchaserEnabled()
        {
            while (VoodooHelper.instance == null)
            {
                yield return null;
            }

            while (!VoodooHelper.instance.PurchaserIsInialized)
            {
                if (this.gameObject != null)
                {
                    this.gameObject.SetActive(false);

                    yield return null;
                }
            }

            // After initialization, premium status is read again: premium users lose the button,
            // and everyone else gets it reactivated.
            if (VoodooSauce.IsPremium())
            {
                if (this.gameObject != null)
                {
                    this.gameObject.SetActive(false);
                    Destroy(this.gameObject);
                }

            }
            else
            {
                this.gameObject.SetActive(true);
            }
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }

        void Start()
        {
            CheckIfNeedToBeDestroy();
        }

        public void OnClicked()
        {
            // A user who became premium meanwhile gets the button removed instead of a new
            // purchase.
            if (VoodooSauce.IsPremium())
            {
                this.gameObject.SetActive(false);
                Destroy(this.gameObject);
                return;
            }

            // No purchase starts when the scene holds no GameManager.
            if (FindObjectOfType<GameManager>() == null)
            {
                return;
            }

            // Any exception from Purchase is discarded, so a failed call leaves the button
            // unchanged.
            try
            {
                VoodooSauce.Purchase(Purchaser.kProductIDNonConsumable);
            }
            catch (System.Exception)
            {
            }
        }
    }
}
