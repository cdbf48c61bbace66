using UnityEngine;
using DG.Tweening;

namespace TalroDor.Boing
{
    /// <summary>
    /// The world upgrade: each level bought with diamonds shows one more part of the decor. The
    /// level is saved under "UpgradeManager_level".
    /// </summary>
    public class UpgradeManager : MonoBehaviour
    {
        public static UpgradeManager instance;

        /// <summary>
        /// Its children are the decor parts, shown one per level.
        /// </summary>
        public GameObject PREFAB_DECOR;
        public int basePrice = 100;

        public int level
        {
            get { return PlayerPrefs.GetInt("UpgradeManager_level", 0); }
            set { PlayerPrefs.SetInt("UpgradeManager_level", value); }
        }

        /// <summary>
        /// The price of the next level: basePrice for each level, e.g. 300 for the third.
        /// </summary>
        public int price { get { return basePrice * (level + 1); } }

        public bool sold_out { get { return level >= PREFAB_DECOR.transform.childCount; } }

        void Awake()
        {
            instance = this;
            ShowParts();
        }

        void ShowParts()
        {
            for (int i = 0; i < PREFAB_DECOR.transform.childCount; i++)
            {
                PREFAB_DECOR.transform.GetChild(i).gameObject.SetActive(i < level);
            }
        }

        public bool CanUpgrade()
        {
            return !sold_out && Util.GetDiamond() >= price;
        }

        /// <summary>
        /// Pays the price, then grows the new part into view; the menu steps aside meanwhile.
        /// </summary>
        public void DoUpgrade()
        {
            PlayerPrefs.SetInt(Util.DIAMOND_KEY, Util.GetDiamond() - price);
            TalroDor.Shop.StoreManager.coins = Util.GetDiamond();
            level += 1;
            PlayerPrefs.Save();
            int newLevel = level;

            ListenerManager.onUpdateWorldBuilder.Invoke(newLevel);
            EventManager.OnUnlockWorldBuilder(newLevel);
            Transform part = PREFAB_DECOR.transform.GetChild(newLevel - 1);
            part.gameObject.SetActive(true);
            part.localScale = Vector3.zero;
            part.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                ListenerManager.onUpdateWorldBuilderDone.Invoke(newLevel);
            });
        }
    }
}
