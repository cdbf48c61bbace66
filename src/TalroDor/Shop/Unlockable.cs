/*
 * Base class for one shop item button. Awake finds its child parts by fixed object names and hooks
 * the button to OnClicked. Subclasses decide the unlock rule through IsUnlocked, which returns
 * false here, as well as the description and the progress ratio. Clicking an unlocked item selects
 * it through the store; clicking a locked one opens the description panel. Unlock and
 * first-selection flags live in PlayerPrefs under keys built from the GameObject's name, so items
 * with the same name share that state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UI.ThreeDimensional;
using TMPro;

namespace TalroDor.Shop
{
    public class Unlockable : MonoBehaviour
    {
        public CanvasGroup canvasGroup;
        public CanvasGroup canvasHideButton;
        public RectTransform theKnife;
        [SerializeField] RectTransform checkedButton;
        public UIObject3D ui3DObject;
        bool use3DObject = true;
        public RotateUIObject3D _RotateUIObject3D;
        public Color colorLocked = Color.black, colorUnlocked = Color.white;
        public Button button;
        public string information = "my description";
        public TextMeshProUGUI textNew;
        public PriceShop priceShop;
        public int target;
        public void ActivateCheck(bool _enabled)
        {
            this.checkedButton.gameObject.SetActive(_enabled);
        }
        /// <summary>
        /// Outside play mode it reports unlocked. In play mode it reads the flag stored under the
        /// name followed by "IS UNLOCK".
        /// </summary>
        public bool isAlreadyUnlocked
        {
            get
            {
                if (!Application.isPlaying)
                {
                    return true;
                }
                return PlayerPrefs.GetInt(name + "IS UNLOCK", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt(name + "IS UNLOCK", value? 1 : 0);
            }
        }
        /// <summary>
        /// Assigning false does nothing, so once the flag is true it stays true.
        /// </summary>
        public bool alreadySelectedOnTime
        {
            get{
                return PlayerPrefs.GetInt("alreadySelectedOnTime - " + name, 0) == 1;
            }
            set{
                if (value){
                    PlayerPrefs.SetInt("alreadySelectedOnTime - " + name, 1);
                }
            }
        }
        [ContextMenu("Do Awake")]
        public virtual void Awake()
        {
            this.GetComponent<Button>().onClick.AddListener(OnClicked);
            this.priceShop = this.GetComponentInChildren<PriceShop>(true);
            canvasGroup = GetComponent<CanvasGroup>();
            // Each named direct child must exist. Find returns null for a missing one, and the
            // GetComponent call that follows would then fail.
            theKnife = transform.Find("The knife").GetComponent<RectTransform>();
            checkedButton = transform.Find("Checked").GetComponent<RectTransform>();
            canvasHideButton = transform.Find("canvasHideButton").GetComponent<CanvasGroup>();
            button = GetComponent<Button>();
            
            canvasHideButton.alpha = 0;

            this.textNew = transform.Find("Text New").GetComponent<TextMeshProUGUI>();

            ui3DObject = GetComponentInChildren<UIObject3D>();
            _RotateUIObject3D = GetComponentInChildren<RotateUIObject3D>();
        }
        
        /// <summary>
        /// Waits for the localization manager singleton, plus one more frame, before caching
        /// GetDescription into information, which OnClicked passes to the panel.
        /// </summary>
        public virtual IEnumerator Start()
        {
            while (AALocalizationManager.instance == null)
            {
                yield return null;
            }
            yield return null;
            information = GetDescription();
        }
        public virtual string GetDescription()
        {
            return information;
        }
        /// <summary>
        /// Null makes the description panel hide its progress bar. An override returns the count
        /// and then the total.
        /// </summary>
        public virtual int[] GetRatioFillAmount()
        {
            return null;
        }
        public virtual void OnEnable()
        {
            SetVisibility();
        }
        public virtual void OnClicked()
        {
            if (IsUnlocked())
            {
                // The parent's PlaceHolder is passed as the category, so the item must be a direct
                // child of its panel. Once selected, its new label is cleared for good.
                StoreManager.instance.OnClickedSelectedItem(name, transform.parent.GetComponent<PlaceHolder>(), true);
                alreadySelectedOnTime = true;
                textNew.gameObject.SetActive(false);
                return;
            }

            if (use3DObject)
            {
                print("on clicked show 3D ui element with ui3DObject = " + ui3DObject.name);
                StoreManager.instance.descriptionStore.ShowText(information, GetRatioFillAmount(), ui3DObject);
                return;
            }

            StoreManager.instance.descriptionStore.ShowText(information, GetRatioFillAmount(), theKnife.GetComponent<Image>().sprite);
        }
        public virtual void SetVisibility()
        {
            bool isUnlocked = IsUnlocked();

            // A locked item gets a 0.8-alpha overlay and the locked tint on both images. The price
            // tag is hidden in both cases.
            canvasHideButton.alpha = isUnlocked ? 0 : 0.8f;
            
            //GET NECESSARY COMPONENT
            if (this.theKnife == null)
            {
                this.theKnife = transform.Find("The knife").GetComponent<RectTransform>();
            }
            theKnife.GetComponent<Image>().color = isUnlocked ? colorUnlocked : colorLocked;
            if (use3DObject)
            {
                GetComponentInChildren<UI.ThreeDimensional.UIObject3DImage>().color = isUnlocked ? colorUnlocked : colorLocked;
            }
            if (priceShop == null)
            {
                priceShop = GetComponentInChildren<PriceShop>(true);
            }
            priceShop.gameObject.SetActive(false);
        }
        public virtual bool IsUnlocked()
        {
            return false;
        }
        public virtual void Refresh()
        {
            // Outside play mode it only re-resolves its child references and returns, so
            // PlayerPrefs and the label are left alone.
            if (!Application.isPlaying){
                canvasGroup = GetComponent<CanvasGroup>();
                theKnife = transform.Find("The knife").GetComponent<RectTransform>();
                checkedButton = transform.Find("Checked").GetComponent<RectTransform>();
                canvasHideButton = transform.Find("canvasHideButton").GetComponent<CanvasGroup>();
                button = GetComponent<Button>();
                canvasHideButton.alpha = 0;
                this.textNew = transform.Find("Text New").GetComponent<TextMeshProUGUI>();
            }

            if (!Application.isPlaying){
                return;
            }
            if (IsUnlocked())
            {
                isAlreadyUnlocked = true;
            }

            // The new label shows only for an item that is unlocked but was never selected;
            // BadgeIcon counts these labels.
            if (IsUnlocked() && !alreadySelectedOnTime)
            {
                textNew.gameObject.SetActive(true);  
            }else
            {
                textNew.gameObject.SetActive(false);  
            }
        }

        void OnDisable()
        {
        }
    }
}
