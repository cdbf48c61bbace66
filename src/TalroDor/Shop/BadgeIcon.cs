/*
 * Shows a badge with the number of shop items whose new label is active, and hides the badge when
 * that number is zero. After each scene-loaded event, Refresh walks every placeholder of the store
 * singleton, refreshes each of its unlockables and counts the active labels.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TalroDor.Shop
{
    public class BadgeIcon : MonoBehaviour
    {
        public StoreManager storeManager
        {
            get
            {
                return StoreManager.instance;
            }
        }
        public CanvasGroup canvasGroup;
        public Text textNumBadge;
        void Start()
        {
			ListenerManager.onSceneLoaded.AddListener(Refresh);
        }
        void OnDestroy()
        {
            ListenerManager.onSceneLoaded.RemoveListener(Refresh);
        }
        public void Refresh()
        {
            int count = 0;
            foreach (var ph in storeManager.placeHolders) {
                int newCount = 0;
                foreach (var item in ph.listUnlockable) {
                    // Refresh must run before the check because it is what turns the new label on
                    // or off.
                    item.Refresh();
                    if (item.textNew.gameObject.activeSelf){
                        newCount++;
                    }
                }
                count += newCount;
            }
            if (count == 0) {
                canvasGroup.alpha = 0;                
                return;
            }
            canvasGroup.alpha = 1;
            textNumBadge.text = count.ToString();
        }
    }
}
