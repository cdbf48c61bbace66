/*
 * A camera-type tab on the challenge screen. Clicking it broadcasts its CHALLENGE_CAMERA through
 * onClickedChallengeCameraType, and every tab listening colours its own text green if the camera
 * matches and white if it does not. On enable and on scene load, the tab matching the current
 * challenge level's camera selects itself, so the highlight follows the stored selection.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace TalroDor.Boing.Challenges
{
    public class ButtonChallengeType : MonoBehaviour
    {
        public CHALLENGE_CAMERA challengeCamera;

        private void OnDisable()
        {
            // The subscriptions are added before the one-frame wait, so disabling during that
            // frame skips only the default NORMAL selection.
            StopAllCoroutines();
        }

        private void Start()
        {
            StartCoroutine(COStart());
        }

        private IEnumerator COStart()
        {
            ListenerManager.onClickedChallengeCameraType.AddListener(OnChangeChallengeCamera);
            ListenerManager.onSceneLoaded.AddListener(OnSceneLoaded);
            // Waits one frame so other tabs have subscribed before NORMAL selects itself as default.
            yield return null;
            if (challengeCamera == CHALLENGE_CAMERA.NORMAL)
            {
                OnClicked();
            }
            
        }

        void OnSceneLoaded()
        {

            // Re-selects this tab after a scene load if the current level uses this tab's camera,
            // which restores the highlight.
            if (Challenge.instance.currentChallengeLevel.challengeCamera == challengeCamera)
            {
                OnClicked();
            }

        }

        /// <summary>
        /// With no Challenge instance yet, NORMAL is the default selection.
        /// </summary>
        private void OnEnable()
        {
            if (Challenge.instance == null)
            {
                if (challengeCamera == CHALLENGE_CAMERA.NORMAL)
                {
                    OnClicked();
                }
                return;
            }
            if (Challenge.instance.currentChallengeLevel.challengeCamera == challengeCamera)
            {
                OnClicked();
            }
        }

        public void OnClicked()
        {
            // The event is raised to all tabs, including this one, so highlighting happens only
            // through OnChangeChallengeCamera.
            if (ListenerManager.onClickedChallengeCameraType != null) ListenerManager.onClickedChallengeCameraType.Invoke(challengeCamera);
        }

        void OnChangeChallengeCamera(CHALLENGE_CAMERA _challengeCamera)
        {
            // Needs a TextMeshProUGUI on this same object, fetched on every event.
            gameObject.GetComponent<TextMeshProUGUI>().color = (challengeCamera == _challengeCamera) ? Color.green : Color.white;
        }
    }
}
