/*
 * Panel that shows a challenge's numbered, translated title and its description, fading in or out
 * through a CanvasGroup on unscaled time. It starts hidden and non-interactive, and returns to
 * that state whenever it is enabled or disabled. ShowText fills the texts and fades in; Hide fades
 * out, or snaps to hidden through ForceHide when the panel is already nearly invisible.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

namespace TalroDor.Boing.Challenges
{
    public class DescriptionChallenge : MonoBehaviour
    {
        public CanvasGroup canvasGroup;
        public TextMeshProUGUI textTitle;
        public TextMeshProUGUI textDescription;
        
        public ChallengeLevel challengeLevel;

        public float fadeTime = 0.1f;

        void Awake() {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        void OnEnable() {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        void OnDisable() {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        public void ShowText(ChallengeLevel challengeLevel) {
            // Empties the menu manager's challenge type and target texts before this panel's own
            // text is set.
            TalroDor.Menu.CanvasMenuManager.instance.challengeType.SetText(string.Empty);
            TalroDor.Menu.CanvasMenuManager.instance.challengeTarget.SetText(string.Empty);
            this.challengeLevel = challengeLevel;
            // index is zero-based: a level with index 0 is titled with the translated CHALLENGE
            // word and 1.
            textTitle.SetText(string.Format("{0} {1}", AALocalizationManager.instance.Translate("CHALLENGE"), (challengeLevel.index+1).ToString()));
            textDescription.SetText(challengeLevel.ToString());

            gameObject.SetActive( true );

            // Kills a running fade-out, whose completion would otherwise set alpha back to 0 after
            // this fade-in starts.
            canvasGroup.DOKill();
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            // Input is enabled only once the fade completes, so clicks during the fade reach
            // whatever lies behind.
            canvasGroup.DOFade(1, fadeTime).SetUpdate(true).SetEase(Ease.Linear).OnComplete(()=>{
                canvasGroup.alpha = 1;
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
            });
        }

        public void Hide() {

            // Already hidden or almost hidden, so no new fade is started; a fade-in that has just
            // begun is stopped.
            if ( canvasGroup.alpha <= 0.1f ) {
                ForceHide();
                return;
            }

            canvasGroup.DOKill();
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            // Like ShowText this fade runs on unscaled time, so it also ends while paused.
            canvasGroup.DOFade(0, fadeTime).SetUpdate(true).SetEase(Ease.Linear).OnComplete(()=>{
                canvasGroup.alpha = 0;
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
            });
        }

        public void ForceHide() {
            // Killing first stops a running fade-in from raising alpha again after it is zeroed.
            canvasGroup.DOKill();
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

    }


}
