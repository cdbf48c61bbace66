/*
 * Runs a repeating timed gift of diamonds. Once VoodooSauceABTesting.instance exists, the button
 * is kept only when Debug.instance.FORCE_ACTIVATE_DAILY_GIFT is set; it then hides the reward
 * panel and starts CheckTimer. CheckTimer counts down to a deadline stored in PlayerPrefs under
 * "SavedDate" and enables clicking when it reaches zero. Clicking opens the panel, where the
 * reward is paid with or without a rewarded video. Paying raises the claim count and clears the
 * deadline, and after the player animation a new countdown begins.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TalroDor.Boing;
namespace TalroDor.DailyGift
{
    public class ButtonDailyGift : MonoBehaviour
    {
        public TranslateTmpro dailyGiftmainText;
        public Image image;
        public TextMeshProUGUI txt_timer;
        public GameObject RewardButton;
        /// <summary>
        /// Becomes true only when the countdown ends, and is cleared as soon as the panel opens, so
        /// each deadline allows one opening.
        /// </summary>
        public bool canClick;
        private int dailyGiftAmount = 30;
        private int amountProgress = 20;

        /// <summary>
        /// Grows by 20 for each claimed gift: 30 before any claim, 50 after one, 90 after three. A
        /// successful video doubles it.
        /// </summary>
        public int realAmount
        {
            get
            {
                var numOfClick = PlayerPrefs.GetInt("ButtonDailyGift_NumOfClick", 0);

                return dailyGiftAmount + (numOfClick * amountProgress);
            }
        }

        public CanvasGroup panelDailyRewarded;
        TimeSpan RemaningTime;
        DateTime SavedTime;
        DateTime CurrentTime;
        /// <summary>
        /// Time between gifts in minutes: 480, which is eight hours.
        /// </summary>
        public int totalTime { get { return 8 * 60; } }
        private void OnEnable()
        {
            StartCoroutine(DOStart());
        }


        IEnumerator DOStart()
        {
            while (true)
            {
                if (VoodooSauceABTesting.instance != null)
                    break;

                yield return null;
            }

            yield return null;

            bool _continue = false;

            if (Debug.instance.FORCE_ACTIVATE_DAILY_GIFT)
            {
                _continue = true;
            }
            else
            {
                _continue = false;
                // Without the debug flag the button destroys itself and the countdown section
                // below is skipped.
                Destroy(this.gameObject);
            }

            if (_continue)
            {
                panelDailyRewarded.alpha = 0;
                panelDailyRewarded.DOKill();
                panelDailyRewarded.blocksRaycasts = false;
                panelDailyRewarded.interactable = false;
                panelDailyRewarded.gameObject.SetActive(false);
                yield return new WaitForSecondsRealtime(1);
                // Stopping other coroutines first keeps a single countdown running on this
                // component.
                StopAllCoroutines();
                StartCoroutine(CheckTimer());
            }
        }

        public void OnClickedGetRewardWithRewardedVideo()
        {
            // The SDK's callback reports success; a failure still pays the base amount through the
            // false branch.
            VoodooSauce.ShowRewardedVideo(OnCompleteRewardedVideo);
        }

        public void OnClickedGetRewardWithoutRewardedVideo()
        {
            // Touch is blocked before the base amount is paid, as it is on the video path.
            ListenerManager.doBlockTouch.Invoke(true);
            OnCompleteRewardedVideo(false);
        }

        void OnCompleteRewardedVideo(bool success)
        {
            // Removing the deadline makes the next CheckTimer write a fresh one, 480 minutes from
            // then.
            PlayerPrefs.DeleteKey("SavedDate");
            panelDailyRewarded.alpha = 0;
            panelDailyRewarded.DOKill();
            panelDailyRewarded.blocksRaycasts = false;
            panelDailyRewarded.interactable = false;

            if (success)
            {
                FindObjectOfType<GameManager>().SpawnDiamondSuccess(realAmount * 2, true);
            }
            else
            {
                FindObjectOfType<GameManager>().SpawnDiamondSuccess(realAmount, true);
            }
            ListenerManager.doBlockTouch.Invoke(true);
            // The second callback unblocks touch, raises onClickDailyGiftEnd, clears the deadline
            // again and restarts the countdown.
            FindObjectOfType<GameManager>().AnimPlayerSuccess(() =>
            {
                ListenerManager.doBlockTouch.Invoke(true);
            }, () =>
            {
                ListenerManager.doBlockTouch.Invoke(false);
                ListenerManager.onClickDailyGiftEnd.Invoke();
                PlayerPrefs.DeleteKey("SavedDate");
                PlayerPrefs.Save();
                StartCoroutine(CheckTimer());
            });

            // The claim count rises right away, without waiting for the animation: after the first
            // claim, the next gift shows 50.
            PlayerPrefs.SetInt("ButtonDailyGift_NumOfClick", PlayerPrefs.GetInt("ButtonDailyGift_NumOfClick", 0) + 1);
            PlayerPrefs.Save();
        }

        public void OnClickedOpenPanelReward()
        {
            if (!canClick)
                return;

            // Any error from hiding the cross promo is ignored so that the panel still opens.
            try
            {
                VoodooSauce.HideCrossPromo();
            }
            catch (Exception ex) { }

            canClick = false;
            int numOfClick = PlayerPrefs.GetInt("ButtonDailyGift_NumOfClick", 0);
            // The event gets the claim count from before this gift's increment.
            EventManager.OnClickedDailyReward(numOfClick);
            // For example, with one earlier claim the text starts with "+50".
            dailyGiftmainText.textToAddBefore = String.Format("+{0}", realAmount.ToString());
            dailyGiftmainText.DOTranslate();
            ListenerManager.onClickDailyGiftStart.Invoke();
            // The running countdown is stopped while the panel is open.
            StopAllCoroutines();
            panelDailyRewarded.alpha = 0;
            panelDailyRewarded.DOKill();
            panelDailyRewarded.blocksRaycasts = true;
            panelDailyRewarded.interactable = false;
            panelDailyRewarded.gameObject.SetActive(true);
            // The fade runs on unscaled time. The panel blocks raycasts at once but accepts input
            // only when the fade finishes.
            panelDailyRewarded.DOFade(1, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                panelDailyRewarded.interactable = true;
            });
        }

        public IEnumerator CheckTimer()
        {
            // Stops any blinking from the last finished countdown and restores full alpha.
            image.DOKill();
            var c = image.color;
            c.a = 1;
            image.color = c;

            if (!PlayerPrefs.HasKey("SavedDate"))
            {
                // A new deadline is saved only when none exists, so an unfinished countdown
                // carries over between sessions.
                CurrentTime = DateTime.Now.AddMinutes(totalTime);
                CurrentTime.SaveDate("SavedDate");
            }

            SavedTime = DateTimeExtension.GetSavedDate("SavedDate");
            // Example: a deadline of 17:00 with the time now 15:30 leaves 90 minutes.
            RemaningTime = SavedTime.Subtract(DateTime.Now);

            if (RemaningTime.TotalMinutes > 0)
            {
            }
            else
            {
                txt_timer.SetText(AALocalizationManager.instance.Translate("collect reward"));
            }

            while (RemaningTime.TotalMinutes > 0)
            {
                RemaningTime = SavedTime.Subtract(DateTime.Now);
                // The text is unpadded: 1 h 30 min 5 s shows as "1:30:5".
                txt_timer.text = String.Format("{0}:{1}:{2}", RemaningTime.Hours.ToString(), RemaningTime.Minutes.ToString(), RemaningTime.Seconds.ToString());

                if (RemaningTime.TotalMinutes <= 0)
                    break;
                // The wait uses real time, so timeScale does not slow the countdown.
                yield return new WaitForSecondsRealtime(1);
            }

            if (RemaningTime.TotalMinutes <= 0)
            {
                // At zero, clicking is allowed and the image blinks between alpha 1 and 0.5 every
                // 0.3 s, with no end.
                canClick = true;
                txt_timer.SetText(AALocalizationManager.instance.Translate("collect reward"));
                image.DOFade(0.5f, 0.3f).SetLoops(-1, LoopType.Yoyo);
            }
        }

        private void OnDisable()
        {
            // Leaves the image opaque and stops the countdown; enabling the button again runs
            // DOStart from the beginning.
            image.DOKill();
            var c = image.color;
            c.a = 1;
            image.color = c;
            StopAllCoroutines();
        }
    }
}
