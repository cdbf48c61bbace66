/*
 * Tab button of the shop. A click shows one placeholder panel and hides the others. It also makes
 * that panel the scroll view's content and asks the store to refresh its progress bars. The index
 * comes from the click handler's argument, so it must be a valid index into placeHolders. The text
 * colour marks the selected or unselected state.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

namespace TalroDor.Shop
{
    public class ButtonSelectShop : MonoBehaviour
    {
        public StoreManager storeManager;
        public ScrollRect scrollRect;
        public PlaceHolder[] placeHolders;
        public TextMeshProUGUI text;
        public Color colorSelected = Color.green;
        public Color colorNotSelected = Color.white;
        void Awake()
        {
            if (storeManager == null)
            {
                storeManager = FindObjectOfType<StoreManager>();
            }
        }
        void OnEnable()
        {
        }
        public void SetSelected()
        {
            text.color = colorSelected;
        }
        public void SetNotSelected()
        {
            if (this.text == null)
            {
                this.text = GetComponentInChildren<TextMeshProUGUI>();
            }
            if (this.text)
            {
                this.text.color = colorNotSelected;
            }
        }
        /// <summary>
        /// Invoking the Button's onClick runs every listener on it, including OnClicked with
        /// whatever index the button passes.
        /// </summary>
        public void SimulateOnClicked()
        {
            GetComponent<Button>().onClick.Invoke();
        }
        public void OnClicked(int buttonNumber)
        {
            foreach (var item in placeHolders)
            {
                item.gameObject.SetActive(false);
            }
            placeHolders[buttonNumber].gameObject.SetActive(true);
            // Swapping the content and zeroing velocity and position puts the new panel at its
            // start, with no leftover scrolling momentum.
            scrollRect.content = placeHolders[buttonNumber].GetComponent<RectTransform>();
            scrollRect.velocity = Vector2.zero;
            scrollRect.content.anchoredPosition = Vector2.zero;
            scrollRect.velocity = Vector2.zero;
            placeHolders[buttonNumber].DOAnim();
            storeManager.RefreshFillImage();

        }
    }
}
