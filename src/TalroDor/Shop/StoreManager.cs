/*
 * Singleton that runs the shop. It opens and closes the store panel, keeps the selected character,
 * platform and camera in PlayerPrefs, and raises a listener event whenever one of them is set.
 * Selections go through SetSelectedItem, which works out the category from which placeholder was
 * passed. It stores the name, clears the check marks in that panel and sets the one on the child
 * with that name. Start briefly shows the store and its first two panels, then hides it, announces
 * the saved selections and refreshes the badge.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace TalroDor.Shop
{
    public class StoreManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake. Other components poll it until it is non-null before using the shop.
        /// </summary>
        public static StoreManager instance;
        public DescriptionStore descriptionStore;
        public GraphicRaycaster graphicRaycaster;
        public GameObject m_store;
        public ButtonSelectShop[] buttonSelectShops;
        public PlaceHolder[] placeHolders;
        /// <summary>
        /// Reading gives Util's diamond total. Assigning only rewrites the menu's diamond label
        /// from that same total.
        /// </summary>
        public static int coins
        {
            get
            {
                return Util.GetDiamond();
            }
            set
            {
                TalroDor.Menu.CanvasMenuManager.instance.diamondText.text = Util.GetDiamond().ToString();
            }
        }
        public static int maxLevel
        {
            get
            {
                return Util.GetBestScore();
            }
        }
        public static int numberOfLose
        {
            get
            {
                return -1;
            }
        }
        public static int shootCount
        {
            get
            {
                return TalroDor.Boing.FormulaHelper.numberOfPlay;
            }
        }
        public static int numberOfSuccessWithoutLose
        {
            get
            {
                return -1;
            }
        }
        public bool IsOpen
        {
            get
            {
                return m_store.activeInHierarchy;
            }
        }
        /// <summary>
        /// Defaults to "00 - Character", the name CharacterShopManager treats as the default model.
        /// The setter saves first and then invokes the event, so listeners see the new value.
        /// </summary>
        public string CurrentCharacter
        {
            get
            {
                return PlayerPrefs.GetString("SELECTED ITEM", "00 - Character");
            }
            set
            {
                PlayerPrefs.SetString("SELECTED ITEM", value);
                ListenerManager.onUpdateCurrentCharacter.Invoke(value);
            }
        }
        /// <summary>
        /// Same pattern for the platform, with "00 - Default" as the default and
        /// onUpdateCurrentPlatform as the event.
        /// </summary>
        public string CurrentPlatform
        {
            get
            {
                return PlayerPrefs.GetString("SELECTED PLATFORM", "00 - Default");
            }
            set
            {
                PlayerPrefs.SetString("SELECTED PLATFORM", value);
                ListenerManager.onUpdateCurrentPlatform.Invoke(value);
            }
        }
        public string CurrentCamera
        {
            get
            {
                return PlayerPrefs.GetString("SELECTED CAMERA", "00 - Default");
            }
            set
            {
                PlayerPrefs.SetString("SELECTED CAMERA", value);
                ListenerManager.onUpdateCurrentCamera.Invoke(value);
            }
        }
        /// <summary>
        /// Activates the store and the first two panels at once, which runs Awake on their
        /// children, such as the lists the PlaceHolders collect. placeHolders needs at least two
        /// entries.
        /// </summary>
        void Awake()
        {
            instance = this;
            m_store.SetActive(true);
            placeHolders[0].gameObject.SetActive(true);
            placeHolders[1].gameObject.SetActive(true);
        }
        /// <summary>
        /// Each yield waits one frame between activations. The store is then hidden at zero alpha
        /// with raycasts off. Passing false to SelectLastSelected applies the saved choices without
        /// firing unlock events.
        /// </summary>
        IEnumerator Start()
        {
            yield return null;
            m_store.SetActive(true);
            yield return null;
            placeHolders[0].gameObject.SetActive(true);
            yield return null;
            placeHolders[1].gameObject.SetActive(true);
            yield return null;
            m_store.SetActive(false);
            m_store.GetComponentInParent<CanvasGroup>().alpha = 0;
            SelectLastSelected(false);
            m_store.SetActive(false);
            graphicRaycaster.enabled = false;
            ListenerManager.onUpdateCurrentCharacter.Invoke(CurrentCharacter);
            ListenerManager.onUpdateCurrentPlatform.Invoke(CurrentPlatform);
            SelectLastSelected(false);
            RefreshBadgeIcon();
            Destroy3DUI();
        }
        /// <summary>
        /// placeHolders[0] is treated as the character panel and placeHolders[1] as the platform
        /// panel.
        /// </summary>
        public void SelectLastSelected(bool isFromClick = true)
        {
            OnClickedSelectedItem(CurrentCharacter, placeHolders[0], isFromClick);
            OnClickedSelectedItem(CurrentPlatform, placeHolders[1], isFromClick);
        }
        /// <summary>
        /// For each panel active in the hierarchy, refreshes every child Unlockable and then sets
        /// the bar to unlocked over total. For example, 3 unlocked of 12 gives "3 / 12" and a scale
        /// of 0.25.
        /// </summary>
        public void RefreshFillImage()
        {
            foreach (var item in placeHolders)
            {
                if (item.gameObject.activeInHierarchy)
                {
                    List<Unlockable> unlockables = item.transform.GetComponentsInChildren<Unlockable>().ToList();
                    
                    for (int i = 0; i < unlockables.Count(); i++)
                    {
                        unlockables[i].Refresh();
                    }
                    List<Unlockable> unlockedList = unlockables.FindAll((l) => { return l.IsUnlocked();});
                    item.fillImageShop.Refresh(unlockedList.Count(), unlockables.Count());
                }
            }
        }
        //OPEN - CLOSE
        public void CloseShop()
        {
            // Hides at once without a fade, unlike OnClickedCloseShop. It then re-announces the
            // saved selections so the character and platform views match what is stored.
            ListenerManager.onCloseShop.Invoke();

            m_store.SetActive(false);
            graphicRaycaster.enabled = false;
            ListenerManager.onUpdateCurrentCharacter.Invoke(CurrentCharacter);
            ListenerManager.onUpdateCurrentPlatform.Invoke(CurrentPlatform);
            SelectLastSelected(false);
            RefreshBadgeIcon();
        }
        void RefreshBadgeIcon()
        {
            TalroDor.Menu.CanvasMenuManager.instance.badgeIcon.Refresh();
        }
        public void OpenShop()
        {
            // The bars are refreshed before the store is shown. The last step clicks the first tab
            // button so that its panel opens.
            ListenerManager.onOpenShop.Invoke();
            print("open shop");
            graphicRaycaster.enabled = true;
            
            RefreshFillImage();
            m_store.SetActive(true);
            // Starts transparent and fades in after a short delay; a pending close fade is stopped.
            m_store.GetComponentInParent<CanvasGroup>().DOKill();
            m_store.GetComponentInParent<CanvasGroup>().alpha = 0;
            m_store.GetComponentInParent<CanvasGroup>().DOFade(1, 0.3f).SetDelay(0.1f);
            SelectLastSelected(false);
            RefreshBadgeIcon();
            buttonSelectShops[0].SimulateOnClicked();
        }
        public void OnClickedOpenShop()
        {
            // Stops any running fade, such as a pending close whose completion would deactivate
            // the store again.
            m_store.GetComponentInParent<CanvasGroup>().DOKill();
            m_store.SetActive(true);
            RefreshBadgeIcon();
        }

        public void OnClickedCloseShop()
        {
            // The store is deactivated and the 3D UI root destroyed only after the 0.3-second
            // fade, which starts after a 0.1-second delay.
            m_store.GetComponentInParent<CanvasGroup>().DOFade(0, 0.3f).SetDelay(0.1f).OnComplete(() => { 
                m_store.SetActive(false); 
                Destroy3DUI();
            });
            RefreshBadgeIcon();
        }
        void Destroy3DUI()
        {
            // GameObject.Find matches only an active object with exactly this name; nothing
            // happens when none is found.
            GameObject uis = GameObject.Find("UIObject3D Scenes");
            if (uis != null)
            {
                Destroy(uis);
            }
        }

        //OPEN - CLOSE
        public void OnClickedSelectedItem(string _name, PlaceHolder p, bool isFromClick)
        {
            SetSelectedItem(_name, p, isFromClick);
            RefreshBadgeIcon();
        }
        public void SetSelectedItem(string _name, PlaceHolder p, bool isFromClick)
        {
            Transform current = p.transform;
            // The category is picked by reference equality with the entries of placeHolders. The
            // first two also fire EventManager unlock events when isFromClick is true.
            if (p == placeHolders[0])
            {
                CurrentCharacter = _name;
                if (isFromClick)
                {
                    EventManager.OnUnlockCharacter(_name);
                }
            } else if (p == placeHolders[1])
            {
                CurrentPlatform = _name;
                if (isFromClick)
                {
                    EventManager.OnUnlockPlatform(_name);
                }
            } else if (p == placeHolders[2])
            {
                CurrentCamera = _name;
            }
            // Check marks on all active items in the panel are cleared before the matching one is
            // set, so at most one of them stays checked.
            Unlockable[] items = current.GetComponentsInChildren<Unlockable>();
            foreach (var item in items)
            {
                item.ActivateCheck(false);
            }
            Transform tr = current.Find(_name);
            if (tr != null)
            {
                tr.GetComponent<Unlockable>().ActivateCheck(true);
            }
            else
            {
                // When no direct child carries _name, the first item is selected and saved
                // instead, without firing unlock events.
                string firstName = items[0].name;
                OnClickedSelectedItem(firstName, p, false);
            }
        }
    }
}
