/*
 * Opens the challenge screen on click. While GlobalVariable.isRaceMode is true, the button's
 * CanvasGroup is greyed out: alpha 0.3, no interaction and no raycasts. The state is set in Start
 * and on each race-mode event, and it is polled every fifth frame in Update. Each path reads the
 * global flag and ignores the event's argument.
 */
namespace TalroDor.Boing.Challenges
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ButtonOpenChallenge : MonoBehaviour
    {
        public CanvasGroup canvasGroup;
        public Transform parent;
        public Transform parentTemp;

        // Use this for initialization
        void Start()
        {
            // Start applies the current state before subscribing, so the button is correct even
            // before any race-mode event fires.
            OnRaceModeClicked(GlobalVariable.isRaceMode);
            ListenerManager.onRaceModeClicked.AddListener(OnRaceModeClicked);
        }

        void OnRaceModeClicked(bool isRaceMode)
        {
            if (GlobalVariable.isRaceMode)
            {
                canvasGroup.alpha = 0.3f;
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
            }
            else
            {
                canvasGroup.alpha = 1;
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
            }
        }

        private void Update()
        {
            // Only frames 5, 10, 15 and so on check the flag, so a change made without an event
            // shows within five frames.
            if (Time.frameCount % 5 != 0)
                return;

            if (GlobalVariable.isRaceMode)
            {
                canvasGroup.alpha = 0.3f;
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
            }
            else
            {
                canvasGroup.alpha = 1;
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
            }
        }

        public void OnClicked()
        {
            Challenge.instance.OpenChallenge(true);
        }
    }
}
