/*
 * Applies the selected platform skin by activating matching cylinder and perfect-effect objects.
 * Start skips one frame, then waits for the store singleton and the platform-change event. It
 * applies the current platform and then follows every change. A renderer is matched when its
 * GameObject's name contains the platform name; every other renderer in both lists is deactivated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalroDor.Boing;

namespace TalroDor.Shop
{
    public class PlatformShopManager : MonoBehaviour
    {
        public Platform platform;
        public List<Renderer> cylinders;
        public List<Renderer> perfectEffects;
        [SerializeField] Renderer m_renderer_cylinder;
        public Transform jumpEffectParent;

        /// <summary>
        /// Returns the first cylinder that is active in the hierarchy. If none is active, it
        /// returns the first one in the list, so the list must not be empty.
        /// </summary>
        public Renderer GetRendererCylinder()
        {
            for (int i = 0; i < cylinders.Count; i++)
            {
                if (cylinders[i].gameObject.activeInHierarchy)
                {
                    return cylinders[i];
                }
            }
            return cylinders[0];
        }
        IEnumerator Start()
        {
            yield return null;
            while (StoreManager.instance == null || ListenerManager.onUpdateCurrentPlatform == null)
            {
                yield return null;
            }
            OnPlatformChange(StoreManager.instance.CurrentPlatform);
            ListenerManager.onUpdateCurrentPlatform.AddListener(OnPlatformChange);
        }
        private void OnDestroy()
        {
            ListenerManager.onUpdateCurrentPlatform.RemoveListener(OnPlatformChange);
        }
        public void OnPlatformChange(string _name)
        {
            foreach (var item in cylinders)
            {
                if (item.gameObject.name.Contains(_name))
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
            foreach (var item in perfectEffects)
            {
                if (item.gameObject.name.Contains(_name))
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);    
                }
            }
        }
    }
}
