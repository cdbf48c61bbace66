/*
 * Drives the main menu canvas. It scales groups of buttons, the tutorial, the scores and the
 * challenge labels in and out with staggered DOTween animations when ListenerManager events fire:
 * game start, shop, world builder, daily gift, challenge selection, scene loading and race mode.
 * Awake registers the static instance and resets the canvas. The Start coroutine then waits for
 * VoodooSauceABTesting to exist, copies the Debug force flags into its own switches, keeps or
 * destroys the game-over menu, and only after that subscribes to events. The game-over menu and
 * the cross-promo share the "GAME OVER COUNT PROGRESSION" PlayerPrefs key, which decides whether
 * the cross-promo appears. Restart fades the menu out and then lets the GameManager's pending
 * scene load activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using TalroDor.Shop;
using System;
using TalroDor.Boing;
using TalroDor.Boing.Bonus;
using TalroDor.Boing.Challenges;
using Voodoo.Sauce.Internal.CrossPromo.Models;
using TalroDor.Boing.Race;

namespace TalroDor.Menu
{


    public class CanvasMenuManager : MonoBehaviour
    {
        public CanvasGroup gameOverMenu;
        /// <summary>
        /// Assigned in Awake, so it points at whichever menu manager woke last.
        /// </summary>
        public static CanvasMenuManager instance;
        /// <summary>
        /// Length in seconds of every menu fade and scale tween here, except the shop fades, which
        /// use .1 and .2.
        /// </summary>
        const float scaleDuration = .3f;
        public ButtonHideDecor buttonHideDecor;
        /// <summary>
        /// Near-zero scale that hidden elements rest at and that scale-in tweens start from.
        /// </summary>
        const float minScale = .001f;
        public ButtonVibrate buttonVibrate;
        public BadgeIcon badgeIcon;


        [SerializeField] RectTransform topLeftButtonParent;
        [SerializeField] RectTransform centerButtonParent;
        [SerializeField] RectTransform diamonds;
        [SerializeField] RectTransform bestScore;
        public RectTransform tutoAtStart;
        [SerializeField] RectTransform scoreInGame;
        public RectTransform buttonBuyBoAds;
        public RectTransform buttonRestoreNoAds;

        /// <summary>
        /// Reads false on devices without vibration support. Otherwise vibration counts as on
        /// unless the "VIBRATION" key holds something other than 1; a missing key defaults to 1.
        /// </summary>
        public bool isVibrationActivated
        {
            get
            {
                if (!SystemInfo.supportsVibration) return false;

                return PlayerPrefs.GetInt("VIBRATION", 1) == 1;
            }
        }




        public Progression progression;
        public TextMeshProUGUI bestScoreText;
        public TextMeshProUGUI pointText;
        public TextMeshProUGUI diamondText;
        public TextMeshProUGUI challengeType;
        public TextMeshProUGUI challengeTarget;



        public CanvasGroup myCanvasGroup;
        /// <summary>
        /// Requires gameOverMenu to still exist, and Start destroys it unless
        /// FORCE_ACTIVATE_GAME_OVER_MENU is set.
        /// </summary>
        public void ShowGameOverMenu()
        {
            gameOverMenu.gameObject.SetActive(true);
            gameOverMenu.alpha = 0;
            gameOverMenu.interactable = true;
            gameOverMenu.blocksRaycasts = true;

            // SetUpdate(true) makes the fade use unscaled time, so it still plays if the game is
            // paused through timeScale.
            gameOverMenu.DOFade(1, scaleDuration).SetUpdate(true);

            if (activateWheelOfFortune)
            {
                if (progression != null)
                {
                    progression.Show();
                }
            }
            else
            {
                if (progression != null)
                {
                    progression.gameObject.SetActive(false);
                }
            }

            // The counter is set to 1 before ShowCrossPromo is called below, so a cross-promo
            // requested from here always takes its "show" branch.
            PlayerPrefs.SetInt("GAME OVER COUNT PROGRESSION", 1);
            PlayerPrefs.Save();

            if (Debug.instance.FORCE_ACTIVATE_GAME_OVER_MENU)
            {
                ShowCrossPromo();
            }
        }

        


        /// <summary>
        /// Saves prefs, then kills every running DOTween tween before starting the fade-out. The
        /// order matters: calling KillAll afterwards would also kill this fade and its completion
        /// callback.
        /// </summary>
        public void OnClickedRestart()
        {
            PlayerPrefs.Save();
            DOTween.KillAll();
            // Removing before adding keeps the listener registered only once, however many times
            // restart is clicked.
            ListenerManager.onAnimFadeInEnd.RemoveListener(DOHideGameOverMenu);
            ListenerManager.onAnimFadeInEnd.AddListener(DOHideGameOverMenu);


            gameOverMenu.interactable = false;
            gameOverMenu.blocksRaycasts = false;
            gameOverMenu.DOFade(0, scaleDuration).OnComplete(() =>
            {
                gameOverMenu.alpha = 0;
                gameOverMenu.gameObject.SetActive(false);
                // Scene activation is allowed only after the fade finishes, so the next scene
                // appears once the menu is gone. This relies on a GameManager with a started async
                // load being present.
                FindObjectOfType<GameManager>()._async.allowSceneActivation = true;
                HideCrossPromo();
                ListenerManager.onSceneLoading.Invoke();
            });

        }

        /// <summary>
        /// One-shot listener that only unsubscribes itself when the fade-in animation ends.
        /// </summary>
        void DOHideGameOverMenu()
        {
            ListenerManager.onAnimFadeInEnd.RemoveListener(DOHideGameOverMenu);
        }

        /// <summary>
        /// The first call with the counter at 0 (or absent) only raises it to 1, so the promo is
        /// skipped once and shown on later calls. Any exception from the SDK is swallowed.
        /// </summary>
        public void ShowCrossPromo()
        {
            print("############### show cross promo?");
            try
            {
                if (PlayerPrefs.GetInt("GAME OVER COUNT PROGRESSION", 0) == 0)
                {
                    print("############### show cross promo? ==> NO");
                    PlayerPrefs.SetInt("GAME OVER COUNT PROGRESSION", 1);
                    PlayerPrefs.Save();
                }
                else
                {
                    print("############### show cross promo? ==> YES");

                    // Both callbacks are passed as null, so the logging handlers below are not
                    // wired to this call.
                    VoodooSauce.ShowCrossPromo(null, null);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Only logs. It has the shape of the cross-promo success callback.
        /// </summary>
        private void OnSuccessCrossPromo(AssetModel assetModel)
        {
            print("############### show cross OnSuccessCrossPromo");
        }

        private void OnFailCrossPromo()
        {
            print("############### show cross OnFailCrossPromo");
        }

        /// <summary>
        /// SDK exceptions are swallowed so hiding never interrupts the menu transitions that call
        /// it.
        /// </summary>
        private void HideCrossPromo()
        {
            try
            {
                VoodooSauce.HideCrossPromo();
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Runs before Start, so the instance and a visible, clickable canvas exist before the
        /// event subscriptions in Start.
        /// </summary>
        private void Awake()
        {
            instance = this;
            myCanvasGroup.alpha = 1;
            myCanvasGroup.interactable = true;
            myCanvasGroup.blocksRaycasts = true;
            OnSelectChallenge(new ChallengeLevel());
        }

        /// <summary>
        /// Both switches are overwritten in Start from the Debug force flags, so inspector values
        /// last only until then.
        /// </summary>
        public bool activateDailyReward;
        public bool activateWheelOfFortune;


        /// <summary>
        /// Killed in OnGameStart when set.
        /// </summary>
        Tween tweenDelayedCrossPromo;
        /// <summary>
        /// Polls once per frame until the A/B testing singleton exists, then waits one more frame
        /// before reading the Debug flags.
        /// </summary>
        IEnumerator Start()
        {
            while (true)
            {
                if (VoodooSauceABTesting.instance != null)
                {
                    break;
                }
                yield return null;
            }
            yield return null;

            if (Debug.instance.FORCE_ACTIVATE_DAILY_GIFT)
            {
                activateDailyReward = true;
            }
            else
            {
                activateDailyReward = false;
            }

            if (Debug.instance.FORCE_ACTIVATE_WHEEL_OF_FORTUNE)
            {
                activateWheelOfFortune = true;
            }
            else
            {
                activateWheelOfFortune = false;
            }

            if (Debug.instance.FORCE_ACTIVATE_GAME_OVER_MENU)
            {
                gameOverMenu.gameObject.SetActive(false);
                gameOverMenu.alpha = 0;
                gameOverMenu.interactable = false;
                gameOverMenu.blocksRaycasts = false;
            }
            else
            {
                // Without the force flag the game-over menu is destroyed outright, not just
                // hidden.
                Destroy(gameOverMenu.gameObject);
            }




            tutoAtStart.gameObject.SetActive(true);
            ListenerManager.onUpdateWorldBuilder.AddListener(OnUpdateWorldBuilder);
            ListenerManager.onUpdateWorldBuilderDone.AddListener(OnUpdateWorldBuilderDone);

            ListenerManager.onOpenShop.AddListener(OnOpenShop);
            ListenerManager.onCloseShop.AddListener(OnCloseShop);

            ListenerManager.onClickDailyGiftStart.AddListener(OnClickDailyGiftStart);
            ListenerManager.onClickDailyGiftEnd.AddListener(OnClickDailyGiftEnd);


            ListenerManager.onSelectChallenge.AddListener(OnSelectChallenge);
            // OnSceneLoaded is reached both when loading starts and when it finishes, so the
            // challenge labels are cleared twice per load.
            ListenerManager.onSceneLoaded.AddListener(() => OnSceneLoaded());

            ListenerManager.onSceneLoading.AddListener(OnSceneLoaded);
            ListenerManager.onGameStart.AddListener(OnGameStart);

            ListenerManager.onRaceModeClicked.AddListener(OnRaceModeClicked);
            // Applies the current race-mode state once, since the event only reports later
            // changes.
            OnRaceModeClicked(GlobalVariable.isRaceMode);
        }

        void OnRaceModeClicked(bool isRaceMode)
        {
            // Hides the best score through alpha and leaves the object active, so its layout stays
            // in place.
            bestScore.GetComponent<CanvasGroup>().alpha = isRaceMode ? 0 : 1;
            pointText.transform.localScale = Vector3.one * (isRaceMode ? .5f : 1);
        }

        void OnSceneLoaded()
        {
            challengeType.SetText(" ");
            challengeTarget.SetText(string.Empty);
        }

        /// <summary>
        /// A null-style level, judged by isNull, shows the best score and points and hides the
        /// challenge labels. Any other level does the reverse and animates the labels in with a
        /// stagger of 3, which is 0.1 + 3 × 0.1 = 0.4 s delay.
        /// </summary>
        void OnSelectChallenge(ChallengeLevel challengeLevel)
        {
            if (challengeLevel.isNull())
            {
                // DISABLE
                if (ButtonSwitchMode.instance != null)
                {
                    ButtonSwitchMode.instance.Hide();
                }
                
                bestScoreText.gameObject.SetActive(true);
                bestScoreText.enabled = true;
                pointText.gameObject.SetActive(true);
                pointText.enabled = true;

                challengeType.gameObject.SetActive(false);
                challengeType.enabled = false;
                challengeTarget.gameObject.SetActive(false);
                challengeTarget.enabled = false;
            }
            else
            {
                // ENABLE
                if (ButtonSwitchMode.instance != null)
                {
                    ButtonSwitchMode.instance.Show();
                }

                bestScoreText.gameObject.SetActive(false);
                bestScoreText.enabled = false;
                pointText.gameObject.SetActive(false);
                pointText.enabled = false;

                challengeType.gameObject.SetActive(true);
                challengeType.enabled = true;
                challengeTarget.gameObject.SetActive(true);
                challengeTarget.enabled = true;

                // Vector2.zero times minScale is still zero. DOScaleIn resets the scale to
                // minScale when it runs.
                challengeType.GetComponent<RectTransform>().localScale = Vector2.zero * minScale;
                challengeTarget.GetComponent<RectTransform>().localScale = Vector2.zero * minScale;
                // The scale-in runs only when the label is active in the hierarchy, which depends
                // on its parents too.
                if (challengeType.gameObject.activeInHierarchy)
                {
                    DOScaleIn(challengeType.GetComponent<RectTransform>(), 3);
                }
                if (challengeTarget.gameObject.activeInHierarchy)
                {
                    challengeTarget.text = string.Empty;
                    challengeTarget.SetText(" ");
                    DOScaleIn(challengeTarget.GetComponent<RectTransform>(), 3);
                    challengeTarget.text = string.Empty;
                    challengeTarget.SetText(" ");
                }
            }
            // Both branches end with the target label empty. Its text is filled elsewhere.
            challengeTarget.SetText(string.Empty);
        }

        /// <summary>
        /// Hides the menu for the daily gift. Each button's delay grows with its index, so the last
        /// child finishes last and its completion callback turns off all siblings. With three
        /// top-left buttons the delays are 0.1, 0.2 and 0.3 s, and the last one ends at 0.6 s.
        /// </summary>
        void OnClickDailyGiftStart()
        {
            for (int i = 0; i < topLeftButtonParent.childCount; i++)
            {
                var r = topLeftButtonParent.GetChild(i).GetComponent<RectTransform>();
                r.DOKill();
                r.transform.DOKill();
                DOScaleOut(r, i, i == topLeftButtonParent.childCount - 1);
            }

            for (int i = 0; i < centerButtonParent.childCount; i++)
            {
                var r = centerButtonParent.GetChild(i).GetComponent<RectTransform>();
                r.DOKill();
                r.transform.DOKill();
                DOScaleOut(r, i, i == centerButtonParent.childCount - 1);
            }
            // The point text is snapped to minScale with no tween.
            pointText.GetComponent<RectTransform>().localScale = minScale * Vector2.one;

            // No isEnd here, so the tutorial and best score stay active at minScale.
            DOScaleOut(tutoAtStart, 0);
            DOScaleOut(bestScore, 1);

            if (activateWheelOfFortune)
            {
                if (progression != null)
                {
                    progression.Hide();
                }
            }
            else
            {
                if (progression != null)
                {
                    progression.gameObject.SetActive(false);
                }
            }

            if (ButtonSwitchMode.instance != null)
            {
                ButtonSwitchMode.instance.Hide();
            }

            HideCrossPromo();
            // Index 4 gives the in-game score a 0.5 s delay, making it the last to shrink.
            DOScaleOut(scoreInGame, 4);
        }

        /// <summary>
        /// Reverses the daily-gift hide. Centre buttons are offset by 3 so they follow the top-left
        /// ones: delays 0.1, 0.2, 0.3 s, then 0.4 s onward for the centre. The diamonds are not
        /// scaled back in here, unlike in DOStart.
        /// </summary>
        void OnClickDailyGiftEnd()
        {
            if (buttonHideDecor != null)
            {
                buttonHideDecor.gameObject.SetActive(true);
            }

            int count;

            count = topLeftButtonParent.childCount;
            for (int i = 0; i < count; i++)
            {
                var r = topLeftButtonParent.GetChild(i).GetComponent<RectTransform>();
                DOScaleIn(r, i);
            }

            count = centerButtonParent.childCount;
            for (int i = 0; i < count; i++)
            {
                var r = centerButtonParent.GetChild(i).GetComponent<RectTransform>();
                DOScaleIn(r, i + 3);
            }

            DOScaleIn(tutoAtStart, 3);
            DOScaleIn(bestScore, 4);

            if (activateWheelOfFortune)
            {
                // The progression panel comes back only after the game-over counter has been
                // raised to a nonzero value.
                if (PlayerPrefs.GetInt("GAME OVER COUNT PROGRESSION", 0) == 0)
                {
                    if (progression != null)
                    {
                        progression.gameObject.SetActive(false);
                    }
                }
                else
                {

                    if (progression != null)
                    {
                        progression.Show();
                    }
                }
            }
            else
            {
                if (progression != null)
                {
                    progression.gameObject.SetActive(false);
                }
            }

            if (ButtonSwitchMode.instance != null)
            {
                ButtonSwitchMode.instance.Show();
            }



        }

        /// <summary>
        /// The fade has no SetUpdate(true), so it follows Time.timeScale, unlike the menu scale
        /// tweens. Input is blocked immediately, not when the fade ends.
        /// </summary>
        void OnOpenShop()
        {
            myCanvasGroup.DOFade(0, .1f);
            myCanvasGroup.interactable = false;
            myCanvasGroup.blocksRaycasts = false;



            pointText.GetComponent<RectTransform>().localScale = minScale * Vector2.one;



            // The progression panel is hidden whatever activateWheelOfFortune says.
            if (progression != null)
            {
                progression.Hide();
            }


            if (ButtonSwitchMode.instance != null)
            {
                ButtonSwitchMode.instance.Hide();
            }

            HideCrossPromo();
        }

        void OnCloseShop()
        {
            if (buttonHideDecor != null)
            {
                buttonHideDecor.gameObject.SetActive(true);
            }

            // Replays the staggered scale-in before the canvas fades back in.
            DOStart();


            myCanvasGroup.DOFade(1, .2f);
            myCanvasGroup.interactable = true;
            myCanvasGroup.blocksRaycasts = true;

        }

        /// <summary>
        /// The world builder reuses the shop transitions and ignores the level argument.
        /// </summary>
        void OnUpdateWorldBuilder(int level)
        {
            OnOpenShop();
        }
        void OnUpdateWorldBuilderDone(int level)
        {
            OnCloseShop();
        }

        /// <summary>
        /// Snaps every menu element to minScale without tweens or changing active state, so a
        /// following DOStart grows them from near zero with no visible jump.
        /// </summary>
        public void PrepareScale()
        {
            int count = topLeftButtonParent.childCount;
            for (int i = 0; i < count; i++)
            {
                var r = topLeftButtonParent.GetChild(i).GetComponent<RectTransform>();
                r.transform.localScale = Vector2.one * minScale;
            }

            count = centerButtonParent.childCount;
            for (int i = 0; i < count; i++)
            {
                var r = centerButtonParent.GetChild(i).GetComponent<RectTransform>();
                r.transform.localScale = Vector2.one * minScale;
            }

            if (tutoAtStart) tutoAtStart.transform.localScale = Vector2.one * minScale;
            if (bestScore) bestScore.transform.localScale = Vector2.one * minScale;
            if (diamonds) diamonds.transform.localScale = Vector2.one * minScale;

        }
        /// <summary>
        /// Scales in both button groups, the tutorial, the best score and the diamonds with the
        /// same staggered delays as OnClickDailyGiftEnd, then shows the mode switch button if one
        /// exists.
        /// </summary>
        public void DOStart()
        {
            {
                int count;
                count = topLeftButtonParent.childCount;
                for (int i = 0; i < count; i++)
                {
                    var r = topLeftButtonParent.GetChild(i).GetComponent<RectTransform>();
                    DOScaleIn(r, i);
                }

                count = centerButtonParent.childCount;
                for (int i = 0; i < count; i++)
                {
                    var r = centerButtonParent.GetChild(i).GetComponent<RectTransform>();
                    DOScaleIn(r, i + 3);
                }

                DOScaleIn(tutoAtStart, 3);
                DOScaleIn(bestScore, 4);
                DOScaleIn(diamonds, 3);
            }

            if (ButtonSwitchMode.instance != null)
            {
                ButtonSwitchMode.instance.Show();
            }
        }

        /// <summary>
        /// Kills running tweens on the target, activates it, resets it to minScale and grows it to
        /// full size over scaleDuration after 0.1 + i × 0.1 s of unscaled time. For i = 4 that is a
        /// 0.5 s wait, finishing at 0.8 s. A null target is ignored.
        /// </summary>
        void DOScaleIn(RectTransform r, int i = 0)
        {
            if (r == null) return;

            r.DOKill();
            r.transform.DOKill();
            r.gameObject.SetActive(true);
            r.transform.localScale = Vector2.one * minScale;
            r.transform.DOScale(Vector2.one, scaleDuration).SetDelay(.1f + i * .1f).SetUpdate(true);
        }
        /// <summary>
        /// Shrinks the target to minScale with the same delay formula. When isEnd is true,
        /// completion deactivates every child of the target's parent, the target included. That is
        /// why only the last, longest-delayed child is passed isEnd.
        /// </summary>
        void DOScaleOut(RectTransform r, int i = 0, bool isEnd = false)
        {
            if (r == null) return;

            r.DOKill();
            r.transform.DOKill();
            // Activating first lets the tween run on an element that was switched off earlier.
            r.gameObject.SetActive(true);

            if (isEnd)
            {
                r.transform.DOScale(Vector2.one * minScale, scaleDuration).SetDelay(.1f + i * .1f).SetUpdate(true).OnComplete(() =>
                {
                    foreach (Transform childTransform in r.transform.parent)
                    {
                        childTransform.gameObject.SetActive(false);
                    }
                });
            }
            else
            {
                r.transform.DOScale(Vector2.one * minScale, scaleDuration).SetDelay(.1f + i * .1f).SetUpdate(true);
            }

        }




        /// <summary>
        /// Kills the delayed cross-promo tween if one was stored, hides the promo, then shrinks the
        /// menu. It also reads the Debug flag directly, not activateWheelOfFortune, though Start
        /// sets the two equal.
        /// </summary>
        void OnGameStart()
        {
            if (tweenDelayedCrossPromo != null)
            {
                tweenDelayedCrossPromo.Kill();
            }
            HideCrossPromo();

            int count;

            count = topLeftButtonParent.childCount;
            for (int i = 0; i < count; i++)
            {
                var r = topLeftButtonParent.GetChild(i).GetComponent<RectTransform>();
                r.DOKill();
                r.transform.DOKill();
                // r.DOKill and r.transform.DOKill target the same object. DOScaleOut kills them
                // again before starting its own tween.
                DOScaleOut(r, i, i == count - 1);
            }

            count = centerButtonParent.childCount;
            for (int i = 0; i < count; i++)
            {
                var r = centerButtonParent.GetChild(i).GetComponent<RectTransform>();
                r.DOKill();
                r.transform.DOKill();
                DOScaleOut(r, i, i == count - 1);
            }

            DOScaleOut(tutoAtStart, 0);
            DOScaleOut(bestScore, 1);


            if (Debug.instance.FORCE_ACTIVATE_WHEEL_OF_FORTUNE)
            {
                if (progression != null)
                {
                    progression.Hide();
                }
            }
            else
            {
                if (progression != null)
                {
                    progression.gameObject.SetActive(false);
                }
            }

            // During play the diamonds and the in-game score grow in after 0.1 s and 0.5 s, while
            // the menu shrinks.
            DOScaleIn(diamonds, 0);
            DOScaleIn(scoreInGame, 4);

            if (ButtonSwitchMode.instance != null)
            {
                ButtonSwitchMode.instance.Hide();
            }

            // Applies the in-game frame rate through AAUtils once play starts.
            AAUtils.SetFrameRate();


        }


        /// <summary>
        /// Not subscribed to any event here, so callers must invoke it at game over. It relies on
        /// BonusManager.instance being set.
        /// </summary>
        public void OnGameOver()
        {
            BonusManager.instance.OnGameOver();
            DOScaleOut(scoreInGame,0);
            DOScaleOut(diamonds,0);
        }


    }
}
