/*
 * Binds a store button to one product id. It shows the product's price and a remotely configured
 * quantity, keeps that quantity in the shared lookup, and starts purchases that raise
 * onPurchaseSuccess.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Basic attempt at simplified utlity for building store/shop buttons.
/// </summary>
public class UI_StoreButton : MonoBehaviour
{
    public string productId;

    public Text priceTxt;
    public UnityEvent onPurchaseSuccess;

    [Header("Quantity")]
    public Text qtyText;
    public int defaultQty;
    int qty;

    void Awake()
    {

        // Paired with the unsubscribe in OnDestroy, so a destroyed button is no longer refreshed.
        RemoteSettings.Updated += UpdateQty;
    }

    public void OnEnable()
    {
        // onEnable because continent awake stuff.
        if (priceTxt)
        {
            priceTxt.text = Purchaser.Inst.GetPrice(productId);
        }

        UpdateQty();
    }

    void OnDestroy()
    {
        RemoteSettings.Updated -= UpdateQty;
    }

    public void UpdateQty()
    {
        // Reads the key "<productId>_qty", falling back to defaultQty when remote settings lack
        // it.
        qty = RemoteSettings.GetInt(productId + "_qty", defaultQty);

        if (qtyText)
        {
            qtyText.text = "x" + qty;
        }

        Store.QtyLookup.AddOrUpdate(productId, qty);
    }

    public void BtnPurchase()
    {
        Purchaser.Inst.PurchaseProduct(productId, () => { onPurchaseSuccess?.Invoke(); });
    }
}
