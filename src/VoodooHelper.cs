/*
 * Hands VoodooSauce.InitializePurchase three of its own methods as callbacks, and records in
 * PurchaserIsInialized whether set-up succeeded. Other code reaches it through the static instance
 * set in Awake.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Starts the purchase set-up with the SDK and takes its reports.
/// </summary>
public class VoodooHelper : MonoBehaviour, IPurchaseDelegate
{
    public static VoodooHelper instance;

    public bool PurchaserIsInialized;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Start runs after this object's Awake, so instance is already set before set-up can
        // report back.
        VoodooSauce.InitializePurchase(OnInitializeSuccess, OnInitializeFailure, OnPurchaseFailure);
    }

    public void OnInitializeSuccess()
    {
        PurchaserIsInialized = true;
    }

    public void OnInitializeFailure(InitializationFailureReason reason)
    {
        PurchaserIsInialized = false;
        print("purchase set-up failed: " + reason);
    }

    public void OnPurchaseComplete(string productId)
    {
        print("purchase complete: " + productId);
    }

    public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
    {
        print("purchase failed: " + productId + " " + reason);
    }
}
