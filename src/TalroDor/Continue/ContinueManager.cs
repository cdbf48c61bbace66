/*
 * Runs a rewarded-video continue offer with a countdown. Show gates on debug flags and on
 * VoodooSauce reporting a rewarded video, stores the callback and calls Display, which fades the
 * panel in and starts a chain of delayed calls ticking the text down from 5 or 3 while a fill
 * image grows and the video button bounces. When the chain ends the panel fades out and
 * OnClickedClose reports false; tapping the video button runs OnSuccess, which tears everything
 * down and reports the ad's result. The callback is cleared after each report, so a later close
 * does not report again.
 */
using System;
using UnityEngine;
using TMPro;
using DG.Tweening;

namespace TalroDor.Continue {
    public class ContinueManager : MonoBehaviour {

        /// <summary>
        /// Set in Awake; with several instances the last one to wake wins.
        /// </summary>
        public static ContinueManager instance;

        /// <summary>
        /// Enabled only while the offer is displayed, so these canvases ignore pointer input
        /// otherwise.
        /// </summary>
        public UnityEngine.UI.GraphicRaycaster[] raycasters;

        /// <summary>
        /// Continue button group, visible and interactive at once unless
        /// Debug.instance.CONTINUE_DELAY is set.
        /// </summary>
        public UnityEngine.CanvasGroup canvasGroupButtonContinue;

        /// <summary>
        /// Taken from this GameObject in Awake; without a CanvasGroup there every later access
        /// throws.
        /// </summary>
        CanvasGroup canvasGroup;
        public RectTransform buttonShowRewardedVideo;
        public UnityEngine.UI.Image imageFill;
        public TextMeshProUGUI countDown;

        /// <summary>
        /// Callback handed to Show; true means the rewarded video succeeded, false any other
        /// outcome.
        /// </summary>
        System.Action<bool> success;

        /// <summary>
        /// Holds the pending step of the countdown chain; each step reassigns it, so Kill stops
        /// whichever step is waiting.
        /// </summary>
        Tween tweenCountdownText;

        /// <summary>
        /// Length of one leg of the button bounce; with two yoyo loops the button goes from 0.9 to
        /// 1 and back in 0.6 s at the default.
        /// </summary>
        public float scaleBounceDuration = 0.3f;

        void Awake() {
            instance = this;
            canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
            foreach(UnityEngine.UI.GraphicRaycaster raycaster in raycasters)
                raycaster.enabled = false;
        }

        void start() {
            if(Debug.instance.CONTINUE_DELAY) {
                canvasGroupButtonContinue.alpha = 0;
                canvasGroupButtonContinue.interactable = false;
            }
            else {
                canvasGroupButtonContinue.alpha = 1;
                canvasGroupButtonContinue.interactable = true;
            }
        }

        void OnDisable() {
            ResetTweeners();
        }

        /// <summary>
        /// Stops every tween and the countdown chain and puts the visuals back to their start:
        /// empty fill, text 5 and the button at 0.9 scale. The 3-second countdown sets its own
        /// starting text.
        /// </summary>
        void ResetTweeners() {
            canvasGroup.DOKill();
            buttonShowRewardedVideo.DOKill();
            if ( tweenCountdownText != null )
                tweenCountdownText.Kill();
            countDown.DOKill();
            imageFill.DOKill();
            imageFill.fillAmount = 0;
            countDown.SetText("5");
            buttonShowRewardedVideo.localScale = new Vector3(0.9f, 0.9f, 1);
            // With CONTINUE_DELAY the continue button starts hidden; the 5-second countdown may
            // reveal it later.
            if (Debug.instance.CONTINUE_DELAY) {
                canvasGroupButtonContinue.alpha = 0;
                canvasGroupButtonContinue.interactable = false;
            }
            else {
                canvasGroupButtonContinue.alpha = 1;
                canvasGroupButtonContinue.interactable = true;
            }
        }

        void Display(bool visible) {
            // Resetting first keeps an earlier countdown chain from running beside a new one.
            ResetTweeners();
            foreach(UnityEngine.UI.GraphicRaycaster raycaster in raycasters) {
                raycaster.enabled = visible;
            }
            if ( Debug.instance.CONTINUE_DELAY ) {
                canvasGroupButtonContinue.alpha = 0;
                canvasGroupButtonContinue.interactable = false;
            } else {
                canvasGroupButtonContinue.alpha = 1;
                canvasGroupButtonContinue.interactable = true;
            }

            if ( visible  )
            {
                // Picks the countdown: CONTINUE_DELAY off gives 5; on with
                // COUNTDOWN_5_CONTINUE_DELAY_2 gives 5; on without it gives 3.
                if ( !Debug.instance.CONTINUE_DELAY || Debug.instance.COUNTDOWN_5_CONTINUE_DELAY_2 ) {
                    DOCountdown5();
                } else {
                    DOCountdown3();
                }
            } else {
                // Input is cut at once while only the alpha fades out.
                canvasGroup.DOFade(0, 0.2f).SetUpdate(true);
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;
            }
        }

        /// <summary>
        /// Timeline after the 0.2 s fade-in: at 0.3 s the fill starts a 5 s run; the text reads 4
        /// at 1.3 s, then 3, 2, 1, and 0 at 5.3 s when the fill is full; at 6.3 s the panel fades
        /// and OnClickedClose runs.
        /// </summary>
        void DOCountdown5()
        {
            imageFill.fillAmount = 0;
            countDown.SetText("5");

            // Input is enabled before the fade-in ends, so the video button can be tapped while
            // the panel appears.
            canvasGroup.blocksRaycasts = true;
            canvasGroup.interactable = true;
            buttonShowRewardedVideo.localScale = new Vector3(0.9f, 0.9f, 1);
            canvasGroup.DOFade(1, 0.2f).SetUpdate(true).OnComplete(() => {
                // This first delay is not set to unscaled time, unlike most of the steps nested
                // inside it.
                tweenCountdownText = DOVirtual.DelayedCall(0.3f, () => {
                    buttonShowRewardedVideo.DOScale(Vector3.one, scaleBounceDuration).SetUpdate(true).SetLoops(2, LoopType.Yoyo);
                    imageFill.DOFillAmount(1, 5).SetUpdate(true).SetEase(Ease.Linear);

                    tweenCountdownText = DOVirtual.DelayedCall(1, () => {
                        buttonShowRewardedVideo.DOScale(Vector3.one, scaleBounceDuration).SetUpdate(true).SetLoops(2, LoopType.Yoyo);
                        countDown.SetText("4");

                        // Under this flag the continue button appears once 4 is shown, about 1 s
                        // into the fill; with CONTINUE_DELAY it was hidden until now.
                        if ( Debug.instance.COUNTDOWN_5_CONTINUE_DELAY_2 ) {
                            canvasGroupButtonContinue.alpha = 1;
                            canvasGroupButtonContinue.interactable = true;
                        }

                        tweenCountdownText = DOVirtual.DelayedCall(1, () => {
                            buttonShowRewardedVideo.DOScale(Vector3.one, scaleBounceDuration).SetUpdate(true).SetLoops(2, LoopType.Yoyo);
                            countDown.SetText("3");

                            tweenCountdownText = DOVirtual.DelayedCall(1, () => {
                                buttonShowRewardedVideo.DOScale(Vector3.one, scaleBounceDuration).SetUpdate(true).SetLoops(2, LoopType.Yoyo);
                                countDown.SetText("2");

                                tweenCountdownText = DOVirtual.DelayedCall(1, () => {
                                    buttonShowRewardedVideo.DOScale(Vector3.one, scaleBounceDuration).SetUpdate(true).SetLoops(2, LoopType.Yoyo);
                                    countDown.SetText("1");

                                    tweenCountdownText = DOVirtual.DelayedCall(1, () => {
                                        buttonShowRewardedVideo.DOScale(Vector3.one, scaleBounceDuration).SetUpdate(true).SetLoops(2, LoopType.Yoyo);
                                        countDown.SetText("0");

                                        tweenCountdownText = DOVirtual.DelayedCall(1, () => {
                                            canvasGroup.blocksRaycasts = false;
                                            canvasGroup.interactable = false;
                                            // OnClickedClose fades again from alpha 0, then
                                            // reports false if the callback is still set.
                                            canvasGroup.DOFade(0, 0.2f).SetUpdate(true).OnComplete(()=>{
                                                OnClickedClose();
                                            });
                                        });
                                    }).SetUpdate(true);
                                }).SetUpdate(true);
                            }).SetUpdate(true);
                        }).SetUpdate(true);
                    }).SetUpdate(true);
                });
            }).SetUpdate(true);
        }

        /// <summary>
        /// Same chain as DOCountdown5 with fewer ticks: 2 at 1.3 s, 1, then 0 at 3.3 s and close at
        /// 4.3 s. The fill still runs for 5 s, so it reaches about 0.8 when the panel fades.
        /// </summary>
        void DOCountdown3() {
            imageFill.fillAmount = 0;
            countDown.SetText("3");

            canvasGroup.blocksRaycasts = true;
            canvasGroup.interactable = true;
            buttonShowRewardedVideo.localScale = new Vector3(0.9f, 0.9f, 1);
            canvasGroup.DOFade(1, 0.2f).SetUpdate(true).OnComplete(() => {
                tweenCountdownText = DOVirtual.DelayedCall(0.3f, () => {
                    buttonShowRewardedVideo.DOScale(Vector3.one, scaleBounceDuration).SetUpdate(true).SetLoops(2, LoopType.Yoyo);
                    imageFill.DOFillAmount(1, 5).SetUpdate(true).SetEase(Ease.Linear);
                    tweenCountdownText = DOVirtual.DelayedCall(1, () => {
                        buttonShowRewardedVideo.DOScale(Vector3.one, scaleBounceDuration).SetUpdate(true).SetLoops(2, LoopType.Yoyo);
                        countDown.SetText("2");
                        tweenCountdownText = DOVirtual.DelayedCall(1, () => {
                            buttonShowRewardedVideo.DOScale(Vector3.one, scaleBounceDuration).SetUpdate(true).SetLoops(2, LoopType.Yoyo);
                            countDown.SetText("1");

                            tweenCountdownText = DOVirtual.DelayedCall(1, () => {
                                buttonShowRewardedVideo.DOScale(Vector3.one, scaleBounceDuration).SetUpdate(true).SetLoops(2, LoopType.Yoyo);
                                countDown.SetText("0");

                                tweenCountdownText = DOVirtual.DelayedCall(1, () => {
                                    canvasGroup.blocksRaycasts = false;
                                    canvasGroup.interactable = false;
                                    canvasGroup.DOFade(0, 0.2f).SetUpdate(true).OnComplete(() => {
                                        OnClickedClose();
                                    });
                                });
                            }).SetUpdate(true);
                        }).SetUpdate(true);
                    }).SetUpdate(true);
                });
            }).SetUpdate(true);
        }

        public void Show(System.Action<bool> success) {

            // Unless AB_TEST_CONTROLL or COUNTDOWN_5_CONTINUE_DELAY_2 is set, the offer is
            // declined at once with false and nothing is shown. Assigning null to the parameter
            // only clears the local copy, so this.success is cleared as well.
            if ( Debug.instance.AB_TEST_CONTROLL || Debug.instance.COUNTDOWN_5_CONTINUE_DELAY_2 ) {} else {
                success.Invoke(false);
                success = null;
                this.success = null;
                return;
            }

            // Outside the editor an unavailable video, or an exception from the check, declines
            // the offer before the callback is stored.
            if ( Application.isEditor == false ) {
                try {
                    if ( VoodooSauce.IsRewardedVideoAvailable() == false ) {
                        success.Invoke(false);
                        success = null;
                        this.success = null;
                        return;
                    }
                } catch (Exception) {
                    success.Invoke(false);
                    success = null;
                    this.success = null;
                    return;
                }
            }

            this.success = success;

            bool show = false;
            try {
                // This check also runs in the editor; if it throws there the offer is declined,
                // otherwise the editor forces show to true below.
                show = VoodooSauce.IsRewardedVideoAvailable();
            } catch (Exception) {
                success.Invoke(false);
                success = null;
                this.success = null;
                return;
            }
            
            if ( Application.isEditor ) {
                show = true;
            }

            if ( show ) {
                Display(true);
            } else {
                // No video: the panel is hidden at once and the stored callback gets false.
                ResetTweeners();
                canvasGroup.alpha = 0;
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;
                if ( this.success != null ) {
                    success(false);
                    success = null;
                    this.success = null;
                }
            }
        }

        /// <summary>
        /// The editor skips the ad and counts it as a success; on a device an exception from the ad
        /// call counts as failure.
        /// </summary>
        public void OnClickedShowRewardedVideo() {
            print("OnClickedShowRewardedVideo");
            if ( Application.isEditor ) {
                OnSuccess(true);
            } else {
                try {
                    VoodooSauce.ShowRewardedVideo(OnSuccess);
                } catch (Exception) {
                    OnSuccess(false);
                }
            }
        }

        /// <summary>
        /// Tears the panel down at once, with no fade, and kills the countdown chain so it cannot
        /// run OnClickedClose again later. The result goes to the callback, which is then cleared,
        /// so the closing fade that follows finds it null and reports nothing more.
        /// </summary>
        void OnSuccess(bool isSuccess) {
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
            canvasGroup.alpha = 0;
            foreach(UnityEngine.UI.GraphicRaycaster raycaster in raycasters)
                raycaster.enabled = false;
            canvasGroup.DOKill();
            buttonShowRewardedVideo.DOKill();
            if ( tweenCountdownText != null )
                tweenCountdownText.Kill();
            countDown.DOKill();
            imageFill.DOKill();

            if (isSuccess) {
                if ( success != null ) {
                    success.Invoke(true);
                    success = null;
                }
            } else {
                if ( success != null ) {
                    success.Invoke(false);
                    success = null;
                }
            }
            success = null;

            OnClickedClose();
        }

        /// <summary>
        /// Cuts input at once, then after a 0.2 s fade reports false if the callback is still set,
        /// as when the panel closes before any video result, and kills the remaining tweens.
        /// </summary>
        public void OnClickedClose() {
            print("OnClickedClose");
            foreach(UnityEngine.UI.GraphicRaycaster raycaster in raycasters)
                raycaster.enabled = false;
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
            canvasGroup.DOFade(0, 0.2f).SetUpdate(true).OnComplete(() => {
                if(success != null) {
                    success.Invoke(false);
                    success = null;
                }
                canvasGroup.DOKill();
                buttonShowRewardedVideo.DOKill();
                if ( tweenCountdownText != null )
                    tweenCountdownText.Kill();
                countDown.DOKill();
                imageFill.DOKill();
            });
        }

    }

}
