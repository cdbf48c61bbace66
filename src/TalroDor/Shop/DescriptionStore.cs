/*
 * Panel that describes a locked shop item with a text, an optional progress bar and a picture,
 * faded in and out through its canvas group. The two ShowText overloads differ only in the
 * picture. One copies the sprite from a 3D UI object into this panel's own 3D object and hides the
 * flat image. The other shows the flat image with the given sprite. Both reset the panel to
 * invisible and non-interactive, start a linear fade-in, and enable input only when the fade
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace TalroDor.Shop
{
    public class DescriptionStore : MonoBehaviour
    {
        public FillImageShop fillImageShop;
        public TextMeshProUGUI text;
        public CanvasGroup canvasGroup;
        public Image imageKnife;
        public UI.ThreeDimensional.UIObject3D ui3DObject;
        public Sprite sprite;
        public float fadeTime = 0.1f;
        /// <summary>
        /// The panel starts hidden and ignores input. OnEnable and OnDisable repeat this, so a
        /// toggled panel never comes back half-faded.
        /// </summary>
        private void Awake()
        {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
        private void OnEnable()
        {
            canvasGroup.alpha = 0; 
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
        private void OnDisable()
        {
            canvasGroup.alpha = 0; 
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
        public void ShowText(string s, int[] nums, UI.ThreeDimensional.UIObject3D _knife)
        {
            // A null nums hides the progress bar. Otherwise nums[0] is the count and nums[1] the
            // total, so the array needs at least two entries.
            if (nums == null) 
            {
                fillImageShop.gameObject.SetActive(false);
                
            }
            else
            {
                fillImageShop.gameObject.SetActive(true);
                fillImageShop.Refresh(nums[0], nums[1]);
            }
            text.text = s;
            imageKnife.gameObject.SetActive(false);
            sprite = _knife.GetComponent<UI.ThreeDimensional.UIObject3DImage>().sprite;
            ui3DObject.GetComponent<UI.ThreeDimensional.UIObject3DImage>().sprite = sprite;
            // Killing any running tween first stops an earlier Hide fade from completing later and
            // hiding the panel that was just shown.
            canvasGroup.DOKill();
            canvasGroup.alpha = 0; 
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            canvasGroup.DOFade(1, fadeTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                canvasGroup.alpha = 1; 
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
            });
        }
        public void ShowText(string s, int[] nums, Sprite _knife)
        {
            if (nums == null) 
            {
                fillImageShop.gameObject.SetActive(false);
            }
            else
            {
                fillImageShop.gameObject.SetActive(true);
                fillImageShop.Refresh(nums[0], nums[1]);
            }
            text.text = s;
            imageKnife.gameObject.SetActive(true);
            imageKnife.sprite = _knife;
            canvasGroup.DOKill();
            canvasGroup.alpha = 0; 
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            canvasGroup.DOFade(1, fadeTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                canvasGroup.alpha = 1; 
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
            });
        }
        public void Hide()
        {
            // Input is cut at once while the alpha fades out, so a disappearing panel takes no
            // clicks.
            canvasGroup.DOKill();
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            canvasGroup.DOFade(0, fadeTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                canvasGroup.alpha = 0; 
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
            });
        }
    }
}
