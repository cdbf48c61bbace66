/*
 * Shows a price string in a UI Text, falling back to a child Text when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class PriceShop : MonoBehaviour
{
    public Text textPrice;
    public void SetTextPrice(string s)
    {
        if (this.textPrice == null)
        {
            this.textPrice = GetComponentInChildren<Text>();
        }
        this.textPrice.text = s;
    }
}
