/*
 * Displays the stored diamond count by reading the store's static coins getter. It refreshes on
 * start, on enable and every frame, but only while the active scene is build index 1 and loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace TalroDor.Shop
{
    public class DiamondTotalShop : MonoBehaviour
    {
        public StoreManager storeManager
        {
            get
            {
                return StoreManager.instance;
            }
        }
        public Text text;
        void Start()
        {
            if (SceneManager.GetActiveScene().buildIndex != 1 || !SceneManager.GetActiveScene().isLoaded){
                return;
            }
            Refresh();
        }
        private void OnEnable()
        {
            if (SceneManager.GetActiveScene().buildIndex != 1 || !SceneManager.GetActiveScene().isLoaded){
                return;
            }

            Refresh();
        }
        /// <summary>
        /// Polling every frame keeps the label current without needing a change event.
        /// </summary>
        void Update()
        {
            if (SceneManager.GetActiveScene().buildIndex != 1 || !SceneManager.GetActiveScene().isLoaded){
                return;
            }

            Refresh();
        }
        public void Refresh()
        {
            text.text = StoreManager.coins.ToString();
        }
    }
}
