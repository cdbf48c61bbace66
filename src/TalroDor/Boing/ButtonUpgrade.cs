/*
 * Displays the upgrade price and level from UpgradeManager.instance. A bouncing arrow and a badge
 * appear while CanUpgrade is true. Start waits one frame, then subscribes Refresh, directly or
 * through adapters, to scene-load, diamond and world-builder-done events; OnDestroy removes the
 * same listeners. A click runs DoUpgrade and refreshes again one second later. Once the manager
 * reports sold_out, the button detaches and hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace TalroDor.Boing
{
    public class ButtonUpgrade : MonoBehaviour
    {
        public RectTransform notifArrow;

        public RectTransform notifBadge;

        public TextMeshProUGUI price_TM;
        public TextMeshProUGUI level_TM;

        /// <summary>
        /// Events raised during the first frame miss this button. OnEnable's Refresh handles the
        /// first draw and returns early while UpgradeManager.instance is null.
        /// </summary>
        IEnumerator Start()
        {
            yield return null;
            ListenerManager.onSceneLoaded.AddListener(this.Refresh);
            ListenerManager.onAdd1Diamond.AddListener(this.Refresh);
            ListenerManager.onDiamiond.AddListener(this.OnAdd1Diamond);
            ListenerManager.onUpdateWorldBuilderDone.AddListener(OnUpdateWorldBuilderDone);
            this.Refresh();
        }

        void OnDestroy()
        {
            ListenerManager.onSceneLoaded.RemoveListener(this.Refresh);
            ListenerManager.onAdd1Diamond.RemoveListener(this.Refresh);
            ListenerManager.onDiamiond.RemoveListener(this.OnAdd1Diamond);
            ListenerManager.onUpdateWorldBuilderDone.RemoveListener(OnUpdateWorldBuilderDone);
        }

        void OnDiamiond()
        {
            this.Refresh();
        }

        /// <summary>
        /// The event's int and bool are ignored; any diamond event simply triggers a redraw.
        /// </summary>
        void OnAdd1Diamond(int i, bool b)
        {
            this.Refresh();
        }

        void OnUpdateWorldBuilderDone(int level)
        {
            Refresh();
        }


        void OnEnable()
        {
            this.Refresh();
        }

        void Refresh()
        {
            // Inactive buttons skip the work, and OnEnable redraws them when they return.
            if (!gameObject.activeInHierarchy)
                return;

            if (UpgradeManager.instance == null)
            {
                return;
            }

            if (UpgradeManager.instance.sold_out)
            {
                // Unparenting removes the button from its UI hierarchy. Once it is deactivated,
                // later Refresh calls stop at the activeInHierarchy check.
                this.transform.SetParent(null);
                this.gameObject.SetActive(false);
                return;
            }

            var canUpgrade = UpgradeManager.instance.CanUpgrade();

            notifArrow.gameObject.SetActive(canUpgrade);
            notifBadge.gameObject.SetActive(canUpgrade);

            var level = UpgradeManager.instance.level;
            var price = UpgradeManager.instance.price;
            price_TM.SetText(price.ToString());
            level_TM.SetText(level.ToString());

            if (UpgradeManager.instance.CanUpgrade())
            {
                // Killing old tweens and resetting the arrow to y = 104.2053 stops repeated
                // refreshes from stacking tweens or shifting the start point. The arrow then moves
                // 20 units up and back every 0.5 s, with no end.
                notifArrow.DOKill();
                notifArrow.anchoredPosition = Vector2.up * 104.2053f;
                notifArrow.DOLocalMoveY(notifArrow.localPosition.y + 20, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
        }

        public void OnClicked()
        {
            if (!UpgradeManager.instance.CanUpgrade())
            {
                return;
            }


            UpgradeManager.instance.DoUpgrade();

            // Refresh runs again one second after the upgrade, in addition to the
            // world-builder-done event.
            DOVirtual.DelayedCall(1, () => { Refresh(); });
        }
    }
}
