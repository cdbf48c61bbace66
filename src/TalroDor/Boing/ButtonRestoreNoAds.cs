/*
 * Removes the restore button: each time it is enabled, CheckIfNeedToBeDestroy deactivates and
 * destroys its GameObject. It also holds a coroutine that waits for VoodooHelper's purchaser, then
 * destroys the button for premium users and reactivates it otherwise. OnDisable stops coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.Boing
{
    public class ButtonRestoreNoAds : MonoBehaviour
    {
        
        private void OnEnable()
        {
            CheckIfNeedToBeDestroy();
        }

        void CheckIfNeedToBeDestroy()
        {
            // A live component's gameObject is not null, so this branch runs on every enable.
            if (this.gameObject != null)
            {
                this.gameObject.SetActive(false);
                Destroy(this.gameObject);
                return;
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

            // Premium users lose the button; everyone else sees it reactivated.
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

        public void OnClicked()
        {
        }
    }
}
