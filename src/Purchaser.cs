using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using DWTD4;

public class Purchaser : MonoBehaviour, IStoreListener
{
    public static Purchaser Inst { get; private set; }

    private static IStoreController m_StoreController;         
    private static IExtensionProvider m_StoreExtensionProvider;

    private static string

    kProductNameAppleSubscription = "com.unity3d.subscription.new",
    kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    private string lastProductId;

    public static bool S_PurchasesRestored
    {
        get
        {
            return PlayerPrefs.GetInt("S_PurchasesRestored", 0) == 1;
        }
        private set
        {
            PlayerPrefs.SetInt("S_PurchasesRestored", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    static Action onSuccess;

    void Awake()
    {
        Inst = this;
    }

    void Start()
    {
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void PurchaseProduct(string id, Action onSuccess = null)
    {
        if (onSuccess == null)
            onSuccess = () => AudioController.Play("UI_Purchase");
        else
            AudioController.Play("UI_Purchase");
        BuyProductID(id, onSuccess);
    }

    void BuyProductID(string _productId, Action _onSuccess = null)
    {
        lastProductId = _productId;

        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(_productId);

            if (product != null)
            {
                if (product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    onSuccess = _onSuccess;
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {    
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");

            PanelManager.Instance.popupController.PopupOrQueue(new PopupMessageBase.PopupInfo(LocIDs.Failed, null, LocIDs.Purchase_Failed, new LocIDs[] { LocIDs.Confirm_Ok }, PopupWindowContainer.PopupIDs.Default, null, null, null, null));
        }
    }

    IEnumerator DebugRestorePurchases()
    {
        yield return new WaitForSeconds(1f);
        Store.Inst.AwardProduct("dw4fpp");
        Store.Inst.AwardProduct("dw4s2p");
        Store.Inst.AwardProduct("dw4s3pack");
        Store.Inst.AwardProduct("dw4penpack");
        Store.Inst.AwardProduct("dw4noads");
        Store.Inst.AwardProduct("dw4sketchbookunlock");
        Store.Inst.AwardProduct("dw4seasontwounlock");
        Store.Inst.AwardProduct("dw4s3unlock");
        Store.Inst.AwardProduct("hintpack_x3");
        Store.Inst.AwardProduct("hintpack_x10");
        Store.Inst.AwardProduct("hintpack_x15");
        Store.Inst.AwardProduct("hints_unlimited");
        Store.Inst.AwardProduct("dw4coins1");
        Store.Inst.AwardProduct("dw4coins2");
        Store.Inst.AwardProduct("dw4coins3");
        Store.Inst.AwardProduct("dw4coins4");
        Store.Inst.AwardProduct("dw4coins5");
        Store.Inst.AwardProduct("dw4coins6");
    }

    public void RestorePurchases()
    {
        var buttons = PanelManager.Instance.panels[10].GetComponentsInChildren<UI_StoreButton>();
        foreach (var btn in buttons)
        {
            btn.UpdateQty();
        }

        Debug.Log("Purchases previously restored: " + S_PurchasesRestored);
        if (S_PurchasesRestored)
        {
            return;
        }
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("ProcessPurchase: " + args.purchasedProduct.definition.id);
        Store.Inst.AwardProduct(args.purchasedProduct.definition.id);
        AudioController.Play("UI_Purchase_Generic");

        if (onSuccess != null)
        {
            onSuccess();
            AnalyticsManager.ValidateRecipt(args.purchasedProduct);
            Analytics.CustomEvent("purchase", new Dictionary<string, object> {
                { "product", args.purchasedProduct.definition.id } ,
                { "purchases_made", ++AnalyticsManager.PurchasesMade } ,
                { "play_time", PlayTimeTracker.GlobalPlayTime.TotalMinutes }  
            });
        }
        else
        {
            Debug.Log("Not sending analytics for restored purchase " + args.purchasedProduct.definition.id);
        }
        onSuccess = null;

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {

        if(failureReason == PurchaseFailureReason.DuplicateTransaction)
        {
            Store.Inst.AwardProduct(lastProductId);
        }
        else
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
            PanelManager.Instance.popupController.PopupOrQueue(new PopupMessageBase.PopupInfo(LocIDs.Purchase_Failed, null, LocIDs.Purchase_Failed, new LocIDs[] { LocIDs.Confirm_Ok }, PopupWindowContainer.PopupIDs.Default, null, null, null, null));
        }
    }

    public string GetPrice(string productId)
    {
        if(m_StoreController == null)
        {
            // this typically happens when using the update button in the editor without having built with unity purchasing services
            return LocManager.instance.Get(LocIDs.Unavailable);
        }

        var product = m_StoreController.products.WithID(productId);

        if(product == null)
        {
            return LocManager.instance.Get(LocIDs.Unavailable);
        }

        return product.metadata.localizedPriceString;
    }
}
