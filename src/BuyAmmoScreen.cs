/*
 * A purchase screen refills ammo by spending in-game GC currency or watching a rewarded ad, or
 * unlocks unlimited ammo through a real-money bundle. Enabling it refreshes prices from billing,
 * pauses the game and locks input. Disabling it hides the result boxes and resumes play. Prices
 * are also refreshed whenever billing reports in-app data. The ad and bundle paths attach a
 * completion handler just before starting, and that handler detaches itself.
 */
using TMPro;
using UnityEngine;

public class BuyAmmoScreen : MonoBehaviour
{
    public TextMeshProUGUI InappPrice;
    public TextMeshProUGUI VirtualPrice;
    /// <summary>
    /// GC price of the consumable refill, cached by UpdatePrice; BuyWithVirtualMoney checks the
    /// balance against it, so it stays 0 until UpdatePrice has run.
    /// </summary>
    int Price;

    public string InappBundle;
    public string ConsumableInappName;

    public GameObject RefilledAmmoBox;
    public GameObject InfiniteAmmoBox;
    public GameObject InsuficientVirtualMoney;
    public GameObject ReloadButton;
    public TextMeshProUGUI PlayerMoney;

    void Start()
    {
        TGTools.Billing.onReceivedInApps += UpdatePrice;
    }

    void OnDestroy()
    {
        if (TGTools.Billing != null)
        {
            TGTools.Billing.onReceivedInApps -= UpdatePrice;
        }
    }

    void UpdatePrice()
    {
        // The money (GC) is truncated to int for display, so fractional amounts are dropped.
        PlayerMoney.text = ((int)TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC)).ToString("N0");
        InappPrice.text = TGTools.Billing.GetInApp(InappBundle).priceText;
        Price = TGTools.Billing.GetInApp(ConsumableInappName).customData.VirtualPrice;
        VirtualPrice.text = Price.ToString();
    }

    void OnEnable()
    {
        UpdatePrice();

        TGTools.PauseGame(true);
        // Time runs at one hundredth of normal speed here rather than stopping completely.
        Time.timeScale = 0.01f;
        InputController.LockAllAxis = true;
    }

    void OnDisable()
    {
        RefilledAmmoBox.SetActive(false);
        InfiniteAmmoBox.SetActive(false);

        TGTools.PauseGame(false);
        GTA2GameManager.instance.ChangeCusorState(true);

        GTA2GameManager.instance.UnlockAxisDelayed();
    }

    public void BuyWithVirtualMoney()
    {
        // With 250 GC and a Price of 200 the refill goes through; with 199 GC only the
        // insufficient-money box is shown.
        if (TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC) >= Price)
        {
            GTA2GameManager.instance.canvasController.UpdatePlayerMoney(Price, true);
            TGTools.Billing.SetPurchasedInApp(TGTools.Billing.GetInApp(ConsumableInappName));
            GTA2GameManager.instance.uiWeaponDisplay.ForceUpdate();
            RefilledAmmoBox.SetActive(true);
            ReloadButton.SetActive(false);
        }
        else
        {
            InsuficientVirtualMoney.SetActive(true);
        }
    }

    public void WatchVideo()
    {
        // Subscribing before ShowRewarded makes sure the completion is caught.
        TGTools.Ads.onRewardedCompleted += OnVideoEnded;
        TGTools.Ads.ShowRewarded();
    }

    void OnVideoEnded()
    {
        TGTools.Billing.SetPurchasedInApp(TGTools.Billing.GetInApp(ConsumableInappName));
        TGTools.Ads.onRewardedCompleted -= OnVideoEnded;
        GTA2GameManager.instance.uiWeaponDisplay.ForceUpdate();
        RefilledAmmoBox.SetActive(true);
        ReloadButton.SetActive(false);
    }

    public void BuyInapp()
    {
        TGTools.Billing.onPurchasedInApp += OnInAppBought;
        TGTools.Billing.StartItemPurchase(InappBundle);
    }

    void OnInAppBought(string bundle)
    {
        // Purchases of other bundles are ignored and leave this handler attached.
        if (bundle == InappBundle)
        {
            FPSWeaponsController.UnlimitedAmmo = true;
            // Stores the unlock under "UnlimitedAmmo" so it outlasts the session.
            PlayerPrefs.SetInt("UnlimitedAmmo", 1);
            // Overwrites the Keys balance with 500 rather than adding to it.
            TGTools.Billing.SetCurrentyAmount(TGInAppsCurrencyName.Keys, 500f);
            GTA2GameManager.instance.uiWeaponDisplay.ForceUpdate();
            TGTools.Billing.onPurchasedInApp -= OnInAppBought;
            InfiniteAmmoBox.SetActive(true);
            ReloadButton.SetActive(false);
        }
    }
}
