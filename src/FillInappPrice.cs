/*
 * Writes the price of the in-app product named by Bundle into a label. The store price text goes
 * into the Unity Text, or the product's custom coin price goes into the TextMeshPro label when
 * IsCurrency is set. The label is refilled whenever billing reports received products, and once
 * more a second after Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FillInappPrice : MonoBehaviour
{
    public string Bundle;

    private TGInAppPurchase inapp;
    [Header("If is Real Price")]
    public Text textUnity;

    [Header("If is Virtual Price")]
    public bool IsCurrency;
    public TextMeshProUGUI textTMpro;

    private System.Collections.IEnumerator DelayStart()
    {
        yield return new WaitForSeconds(1f);
        OnPriceReceived();
    }


    private void OnPriceReceived()
    {
        FillPrice();
    }

    private void Start()
    {
        TGTools.Billing.onReceivedInApps += OnPriceReceived;

        StartCoroutine(DelayStart());
    }

        private void OnDestroy()
    {
        if (TGTools.Billing != null)
        {
            TGTools.Billing.onReceivedInApps -= OnPriceReceived;
        }
    }


    private void FillPrice()
    {
        inapp = TGTools.Billing.GetInApp(Bundle);
        if (IsCurrency)
        {
            textTMpro.text = inapp.customData.COINPRICE.ToString();
        }
        else
        {
            textUnity.text = inapp.priceText;
        }
    }
}
