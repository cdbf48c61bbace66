// Stand-in for the ad and billing SDK. A rewarded video is available and, once shown, reports
// that it was watched, unless RewardedVideoAvailable is turned off. Cross-promotion shows
// nothing. Billing answers unpaid: the purchase set-up succeeds, Purchase reports a failure to the
// handler the set-up was given and the player is never premium; only a test's own call
// (SetPremium) may change that. The SDK counts the games started under its own saved key.
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Voodoo.Sauce.Internal.CrossPromo.Models;

public static class VoodooSauce
{
    /// <summary>Setting: whether a rewarded video can be shown.</summary>
    public static bool RewardedVideoAvailable = true;
    static bool premium;
    static Action<string, PurchaseFailureReason> onPurchaseFailure;

    internal static void SetPremium(bool value) { premium = value; }

    public static bool IsPremium() { return premium; }

    public static bool IsRewardedVideoAvailable() { return RewardedVideoAvailable; }

    public static void ShowRewardedVideo(Action<bool> onComplete) { onComplete?.Invoke(RewardedVideoAvailable); }

    public static void ShowCrossPromo(Action<AssetModel> onSuccess, Action onFail) { }

    public static void HideCrossPromo() { }

    public static void InitializePurchase(Action onSuccess, Action<InitializationFailureReason> onFailure, Action<string, PurchaseFailureReason> onPurchaseFailure)
    {
        VoodooSauce.onPurchaseFailure = onPurchaseFailure;
        onSuccess?.Invoke();
    }

    public static void Purchase(string productId) { onPurchaseFailure?.Invoke(productId, PurchaseFailureReason.PurchasingUnavailable); }

    public static void GameStarted() { PlayerPrefs.SetInt("VoodooSauce_GameCount", PlayerPrefs.GetInt("VoodooSauce_GameCount", 0) + 1); }
}

public class VoodooSauceABTesting : MonoBehaviour
{
    public static VoodooSauceABTesting instance;

    void Awake() { instance = this; }
}

namespace Voodoo.Sauce.Internal.CrossPromo.Models
{
    public class AssetModel { }
}
