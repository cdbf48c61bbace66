/*
 * Opens the shop through StoreManager.instance when clicked.
 */
using TalroDor.Boing;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.Shop
{
    public class ButtonShop : MonoBehaviour
    {
        public void OnClicked()
        {
            StoreManager.instance.OpenShop();
        }
    }
}
