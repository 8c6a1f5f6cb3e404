using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// A unified Ads management & Payment management tool implemented Appic SDK.
/// </summary>
public class AppicHub : MonoBehaviour
{
    public enum AdType
    {
        Splash,             //Opening-App ads
        Banner,             //Banner ads, including cross banner
        Interstitial,       //Interstitial ads, including  cross interstitial
        RewardVideo,        //Reward video ads
        Native              //Native ads, including native express ads
    }

    public enum AdState
    {
        Loaded,
        LoadFailed,
        Presented,
        PresentFailed,
        Clicked,
        Rewarded,
        Closed
    }

    public enum CheckOrderState
    {
        Failed,
        Completed,
        Incomplete,
        Duplicated
    }

    #region Init
    private static StringBuilder _stringBuilder = new StringBuilder();
    [SerializeField] private AppicConfig appicConfig;
    /// <summary>
    /// The first AppicHub to wake up is kept. The static methods read this instance, so they must
    /// not be called before that Awake has run.
    /// </summary>
    private static AppicHub _instance = null;

    private void InitAds()
    {
        if (appicConfig == null)
        {
            // If no config is assigned in the inspector, the asset at
            // Resources/AppicConfigs/Android_Default is used.
            appicConfig = Resources.Load<AppicConfig>("AppicConfigs/Android_Default");
        }

        SetupAdsDelegate();
    }
    #endregion

    #region Ads_Event
    /// <summary>
    /// These events are set with "=" by the Show and Load methods. Each new request replaces the
    /// handler of the one before, so only the latest caller hears results.
    /// </summary>
    private static event Action<AdState> OnSplashCallback;
    private static event Action<AdState> OnInterstitialLoadCallback;
    private static event Action<AdState> OnInterstitialCallback;
    private static event Action<AdState> OnRewardVideoCallback;
    private static event Action<AdState> OnBannerLoadCallback;
    private static event Action<AdState> OnBannerCallback;

    //Loaded Splash Successfully 
    private void OnSpLashPresentSuccess(string slotId)
    {
        if (OnSplashCallback != null)
        {
            OnSplashCallback.Invoke(AdState.Presented);
        }
    }

    //Loaded Splash failed 
    private void OnSplashPresentFailed(string slotId, string error)
    {
        if (OnSplashCallback != null)
        {
            OnSplashCallback.Invoke(AdState.PresentFailed);
        }
    }

    //Splash Ads is Clicked！
    private void OnSplashAdClicked(string slotId)
    {
        if (OnSplashCallback != null)
        {
            OnSplashCallback.Invoke(AdState.Clicked);
        }
    }

    //Closed Splash ads！
    private void OnSplashClosed(string slotId)
    {
        if (OnSplashCallback != null)
        {
            OnSplashCallback.Invoke(AdState.Closed);
        }
    }

    //Loaded Interstitial Successfully 
    private void OnInterstitialLoadSuccess(string slotId)
    {
        if (OnInterstitialLoadCallback != null)
        {
            OnInterstitialLoadCallback.Invoke(AdState.Loaded);
        }
    }

    //Failed to load Interstitial
    private void OnInterstitialLoadFailed(string slotId, string error)
    {
        if (OnInterstitialLoadCallback != null)
        {
            OnInterstitialLoadCallback.Invoke(AdState.LoadFailed);
        }
    }

    //Loaded Interstitial Successfully
    private void OnInterstitialADPresent(string slotId)
    {
        if (OnInterstitialCallback != null)
        {
            OnInterstitialCallback.Invoke(AdState.Presented);
        }
    }

    //Failed to present Interstitial
    private void OnInterstitialAdPresentFailed(string slotId, string error)
    {
        if (OnInterstitialCallback != null)
        {
            OnInterstitialCallback.Invoke(AdState.PresentFailed);
        }
    }

   //Clicked Interstitial
    private void OnInterstitialClick(string slotId)
    {
        if (OnInterstitialCallback != null)
        {
            OnInterstitialCallback.Invoke(AdState.Clicked);
        }
    }

    //Closed Interstitial
    private void OnInterstitialClosed(string slotId)
    {
        if (OnInterstitialCallback != null)
        {
            OnInterstitialCallback.Invoke(AdState.Closed);
        }

        // The same slot is reloaded after closing, so the next show can find an ad ready. This
        // also swaps the load callback for a handler that does nothing.
        LoadInterstitial(slotId);
    }

    //Reward video loaded and shows
    private void OnRewardVideoPresent()
    {
        if (OnRewardVideoCallback != null)
        {
            OnRewardVideoCallback.Invoke(AdState.Presented);
        }
    }

    //Reward video present failed
    private void OnRewardVideoPresentFail(string error)
    {
        if (OnRewardVideoCallback != null)
        {
            OnRewardVideoCallback.Invoke(AdState.PresentFailed);
        }
    }

    //To finish reward video
    private void OnRewardVideoComplete()
    {
        if (OnRewardVideoCallback != null)
        {
            OnRewardVideoCallback.Invoke(AdState.Rewarded);
        }
    }

    /// <summary>
    /// A skip is reported as Closed, so a close callback also runs when no reward was earned.
    /// </summary>
    private void OnRewardVideoSkip()
    {
        if (OnRewardVideoCallback != null)
        {
            OnRewardVideoCallback.Invoke(AdState.Closed);
        }
    }

    //Banner loaded successfully.
    private void OnBannerLoadSuccess(string slotId)
    {
        if (OnBannerLoadCallback != null)
        {
            OnBannerLoadCallback.Invoke(AdState.Loaded);
        }
    }

    //Banner loaded failed.
    private void OnBannerLoadFailed(string slotId, string error)
    {
        if (OnBannerLoadCallback != null)
        {
            OnBannerLoadCallback.Invoke(AdState.LoadFailed);
        }
    }

    //The banner is presented successfully
    private void OnBannerPresent(string slotId)
    {
        if (OnBannerCallback != null)
        {
            OnBannerCallback.Invoke(AdState.Presented);
        }
    }

    //The banner is removed
    private void OnBannerRemoved(string slotId)
    {
        if (OnBannerCallback != null)
        {
            OnBannerCallback.Invoke(AdState.Closed);
        }
    }
    #endregion

    #region Ads_Method
    /// <summary>
    /// Init listeners of ads.
    /// </summary>
    private void SetupAdsDelegate()
    {

        AppicPlay.APSDK.splashPresentSuccess += OnSpLashPresentSuccess;
        AppicPlay.APSDK.splashPresentFail += OnSplashPresentFailed;
        AppicPlay.APSDK.splashADClick += OnSplashAdClicked;
        AppicPlay.APSDK.splashADDismiss += OnSplashClosed;
        AppicPlay.APSDK.interstitialADLoadSuccess += OnInterstitialLoadSuccess;
        AppicPlay.APSDK.interstitialADLoadFail += OnInterstitialLoadFailed;
        AppicPlay.APSDK.interstitialADClick += OnInterstitialClick;
        AppicPlay.APSDK.interstitialADPresent += OnInterstitialADPresent;
        AppicPlay.APSDK.interstitialShowFail += OnInterstitialAdPresentFailed;
        AppicPlay.APSDK.interstitialADDismiss += OnInterstitialClosed;
        AppicPlay.APSDK.rewardVideoADPresentSuccess += OnRewardVideoPresent;
        AppicPlay.APSDK.rewardVideoADPresentFail += OnRewardVideoPresentFail;
        AppicPlay.APSDK.rewardVideoADPresentComplete += OnRewardVideoComplete;
        AppicPlay.APSDK.rewardVideoADPresentSkip += OnRewardVideoSkip;
        AppicPlay.APSDK.bannerLoadComplete += OnBannerLoadSuccess;
        AppicPlay.APSDK.bannerLoadFailed += OnBannerLoadFailed;
        AppicPlay.APSDK.bannerPresentScreen += OnBannerPresent;
        AppicPlay.APSDK.bannerPresentScreenDismissed += OnBannerRemoved;
    }

    //Get interstitial ad id
    public static string GetInterstitialId(int index)
    {
        // If the list is null or empty, this returns a single space, not an empty string.
        if (_instance.appicConfig.interstitialIds == null ||
            _instance.appicConfig.interstitialIds.Length == 0)
        {
            Debug.LogError("The ads config is null, please add a valid ads config!");
            return " ";
        }

        // An index past the end falls back to the first id.
        if (index >= _instance.appicConfig.interstitialIds.Length)
        {
            return _instance.appicConfig.interstitialIds[0];
        }
        return _instance.appicConfig.interstitialIds[index];
    }

    private void LoadAllInterstitial()
    {
        foreach (var interstitialSlotId in appicConfig.interstitialIds)
        {
            LoadInterstitial(interstitialSlotId);
        }
    }

    public static bool IsRewardVideoAvailable()
    {
        return AppicPlay.APSDK.isRewardVideoADAvaliable();
    }

    //Check whether this interstitial is available
    public static bool IsInterstitialAvailable(string slotId)
    {
        return AppicPlay.APSDK.isInterstitialAvaliable(slotId);
    }

    private static void LoadInterstitial(string slotId, Action loadSuccess = null, Action loadFailed = null)
    {
        // Clearing first drops the handlers of any earlier load, so only this call's success or
        // failure actions run.
        OnInterstitialLoadCallback = null;
        OnInterstitialLoadCallback = (state) =>
        {
            if (state == AdState.Loaded && loadSuccess != null)
            {
                loadSuccess.Invoke();
                return;
            }

            if (state == AdState.LoadFailed && loadFailed != null)
            {
                loadFailed.Invoke();
                return;
            }
        };
        AppicPlay.APSDK.loadInterstitial(slotId);
    }
    #endregion

    #region Show_Method

    /// <summary>
    /// Welcome it to use! A common ads functionf，to use ads need common parameters.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="slotId">Ad id, which will be used in banners and interstitials, splash, and other ads.</param>
    /// <param name="callback">Ad callback</param>
    public static void ShowAd(AdType type, string slotId = "",Action<AdState> callback = null)
    {
        // Banner and Native are not handled here; use the banner methods instead.
        switch (type)
        {
            case AdType.Splash:
                ShowSplash(slotId, callback);
                break;
            case AdType.Interstitial:
                ShowInterstitial(slotId, callback);
                break;
            case AdType.RewardVideo:
                ShowRewardVideo(callback);
                break;
        }
    }

    //Welcome it to use! Show the splash ad with a id. 
    public static void ShowSplash(string slotId, Action<AdState> callback = null)
    {
        // With a null or empty id nothing is shown and the callback is not stored.
        if (string.IsNullOrEmpty(slotId))
        {
            return;
        }
 
        OnSplashCallback = callback;
        AppicPlay.APSDK.showSplash(slotId);
    }

    //Plays an interstitial ad after loading it with a specific slotId.
    public static void ShowInterstitial(string slotId, Action closeCb = null)
    {
        // Both analytics events are sent before the availability check, so they count attempts,
        // including those that only start a load.
        EventPush.PushEventAdjust("1atq5x");
        EventPush.PushEvent("ShowInterstitial");
        if (slotId == "")
        {
            // An empty id uses the first configured interstitial.
            slotId = GetInterstitialId(0);
        }

        // If no ad is ready, this only starts a load and returns. closeCb is not called in that
        // case, so callers must not wait on it.
        if (!IsInterstitialAvailable(slotId))
        {
            LoadInterstitial(slotId);
            return;
        }

        // Audio is paused before the ad is shown. Nothing in this class resumes it, so that is
        // left to the callbacks.
        AudioController.PauseAll(0f);
        OnInterstitialCallback = null;
        OnInterstitialCallback = (state) =>
        {
            if (state == AdState.Closed && closeCb != null)
            {
                closeCb.Invoke();
            }
        };
        AppicPlay.APSDK.showInterstitial(slotId);
    }

    //Welcome it to use! Show the interstitial ad with a id.
    public static void ShowInterstitial(string slotId, Action<AdState> callback)
    {
        if (!IsInterstitialAvailable(slotId))
        {
            LoadInterstitial(slotId);
            return;
        }

        OnInterstitialCallback = callback;
        AppicPlay.APSDK.showInterstitial(slotId);
    }

    //Welcome it to use! Show the reward video ads.
    public static void ShowRewardVideo(Action<AdState> callback)
    {
        OnRewardVideoCallback = callback;
        AppicPlay.APSDK.showRewardVideoAD();
    }

    //Shows the rewarded video, provides the callback when the present was successful, when the player earn the reward successfully, and when the ad was closed.
    public static void ShowRewardVideo(Action rewardCb = null,Action closeCb = null,Action presentCb = null)
    {
        // If no video is ready, this returns with no callback and no analytics event.
        if (!IsRewardVideoAvailable())
        {
            return;
        }

        EventPush.PushEventAdjust("8ermxj");
        EventPush.PushEvent("ShowRewardVideo");
        AudioController.PauseAll(0f);
        // Each state runs at most one action. Closed also arrives after a skip.
        OnRewardVideoCallback = (state) =>
        {
            if (state == AdState.Presented && presentCb != null)
            {
                presentCb.Invoke();
                return;
            }

            if (state == AdState.Rewarded && rewardCb != null)
            {
                rewardCb.Invoke();
                return;
            }

            if (state == AdState.Closed && closeCb != null)
            {
                closeCb.Invoke();
                return;
            }
        };
        AppicPlay.APSDK.showRewardVideoAD();
    }

    //Shows a banner ad based on the specified banner size and banner position.
    public static void LoadAndShowBanner(string slotId,AppicPlay.APSDK.BANNER_SIZE bannerSize,int x,int y,Action presentCb = null,Action closeCb = null)
    {
        // Only the newest banner request gets present and close notices, whatever its slot.
        OnBannerCallback = null;
        OnBannerCallback = (state) =>
        {
            if (state == AdState.Presented && presentCb != null)
            {
                presentCb.Invoke();
                return;
            }

            if (state == AdState.Closed && closeCb != null)
            {
                closeCb.Invoke();
                return;
            }
        };
        AppicPlay.APSDK.loadAndPresentBanner(slotId, bannerSize, x, y);
    }

    //Expose the banner ad.
    public static void ShowBanner(string slotId)
    {
        AppicPlay.APSDK.showBanner(slotId);
    }

    //Hide the banner ad.
    public static void HideBanner(string slotId)
    {
        AppicPlay.APSDK.hideBanner(slotId);
    }

    //Destroy the banner ad which is unused.
    public static void DestroyBanner(string slotId)
    {
        AppicPlay.APSDK.removeAndDestroyBanner(slotId);
    }

    public static void ShowNative(string slotId)
    {
    }
    #endregion

    #region UnityDelegate
    void Awake()
    {
		if (_instance)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(this.gameObject);
        Init();
	}

    private void Init()
    {
        InitAds();
        InitPayment();
        // The SDK is started after every listener is attached, so early callbacks are not missed.
        AppicPlay.APSDK.init(appicConfig.appInfo);
    }

    void Start()
    {
        // This runs after Awake, so appicConfig is already set when every interstitial slot is
        // preloaded.
        LoadAllInterstitial();
    }
    #endregion

    #region Payment_Event
    /// <summary>
    /// Payment proccess has been completed, true is set in case of success, otherwise it is set to false.
    /// </summary>
    public static event Action<bool> PaymentCallBack;
    /// <summary>
    /// Inspection order status callback.
    /// </summary>
    public static event Action<CheckOrderState> CheckOrderCallback;

    /// <summary>
    /// Initalize listeners of Payment
    /// </summary>
    private void SetupPaymentDelegates()
    {
        //Purchase was successful.
        AppicPlay.APSDK.PaySuccess += OnPaymentSuccess;

        //Purchase failed.
        AppicPlay.APSDK.PayFailed += OnPaymentFailed;

        //The order could not be verified due to a network safety exception.
        AppicPlay.APSDK.CheckOrderFailed += OnCheckOrderFailed;

        //Verify order completed, and the order is successful.
        AppicPlay.APSDK.CheckResultOrderCompleted += OnCheckOrderCompleted;

        //Verify order completed, but the status is not completed, the order may be risky, don't add cash.
        AppicPlay.APSDK.CheckResultOrderNotCompleted += OnCheckOrderIncomplete;

        //Verify order completed, the order is already validated before and cannot be validated twice.
        AppicPlay.APSDK.CheckResultOrderCompletedAndHasAlreadyCheckedBefore += OnCheckOrderDuplicated;
    }

    /// <summary>
    /// Initialize the payment
    /// </summary>
    private void InitPayment()
    {
        // Pending orders saved in an earlier session are restored before the payment listeners are
        // attached.
        OrdersToList(PlayerPrefs.GetString("PendingOrders"));
        SetupPaymentDelegates();
    }

    /// <summary>
    /// Purchase was successful.
    /// </summary>
    /// <param name="iapId"></param>
    /// <param name="orderId"></param>
    private void OnPaymentSuccess(string iapId, string orderId)
    {
        if (PaymentCallBack != null)
        {
            PaymentCallBack(true);
        }
    }

    //Purchase failed.
    private void OnPaymentFailed(string iapId, string orderId, int errorCode, string errorMessage)
    {
        if (PaymentCallBack != null)
        {
            PaymentCallBack(false);
        }
    }

    /// <summary>
    /// Make a purchase.
    /// </summary>
    /// <param name="iapId">iapItemId</param>
    /// <param name="paymentSuccess">Payment success call</param>
    /// <param name="paymentFailed">Payment failed call,if paymentFailed == null, default to stay the same proccess call back.</param>
    public static void Pay(string iapId, Action paymentSuccess, Action paymentFailed = null)
    {
        // Only one purchase callback exists at a time. Calling Pay again before a result arrives
        // sends that result to the newer handlers.
        PaymentCallBack = null;
        PaymentCallBack = (success) =>
        {
            if (success)
            {
                // paymentSuccess is called without a null check, so it must not be null.
                paymentSuccess();
                return;
            }

            if (paymentFailed != null)
            {
                paymentFailed.Invoke();
            }
        };
        // The order id has the form "<local time in the current culture>|<iapId>".
        string orderString = GenerateOrderId(iapId);
        AppicPlay.APSDK.pay(iapId,orderString);
    }

    /// <summary>
    /// Generate Order Id
    /// </summary>
    /// <param name="iapId"></param>
    /// <returns></returns>
    private static string GenerateOrderId(string iapId)
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append(DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture));
        stringBuilder.Append("|");
        stringBuilder.Append(iapId);
        var orderString = stringBuilder.ToString();
        stringBuilder.Clear();

        return orderString;
    }
    #endregion

    #region Check_Order


    /// <summary>
    /// Verify order failed
    /// </summary>
    /// <param name="orderId">Order identifier.</param>
    private void OnCheckOrderFailed(string orderId)
    {
        if (CheckOrderCallback != null)
        {
            CheckOrderCallback(CheckOrderState.Failed);
        }
    }

    /// <summary>
    /// Verify order completed, and the order is successful.
    /// </summary>
    /// <param name="orderId">Order identifier.</param>
    private void OnCheckOrderCompleted(string orderId)
    {
        if (CheckOrderCallback != null)
        {
            CheckOrderCallback(CheckOrderState.Completed);
        }

        // Completed, Incomplete and Duplicated all take the order off the pending list. Only
        // Failed leaves it there, so CheckOrder can try it again.
        SetPendingOrder(orderId,false);
    }

    /// <summary>
    /// Verify order completed, but the status is not completed, the order may be risky, don't add cash.
    /// </summary>
    /// <param name="orderId">Order identifier.</param>
    private void OnCheckOrderIncomplete(string orderId)
    {
        if (CheckOrderCallback != null)
        {
            CheckOrderCallback(CheckOrderState.Incomplete);
        }
        SetPendingOrder(orderId, false);
    }

    /// <summary>
    /// Verify order completed, the order is already validated before and cannot be validated twice.
    /// </summary>
    /// <param name="orderId">Order identifier.</param>
    private void OnCheckOrderDuplicated(string orderId)
    {
        if (CheckOrderCallback != null)
        {
            CheckOrderCallback(CheckOrderState.Duplicated);
        }
        SetPendingOrder(orderId,false);
    }

    /// <summary>
    /// Add or remove pending orders.
    /// </summary>
    /// <param name="orderId">Order identifier.</param>
    /// <param name="adding">True is for adding Order to the list. False for removing instead.</param>
    private static void SetPendingOrder(string orderId,bool adding)
    {
        // Adding does not check for duplicates. Removing takes out only the first match, and an
        // unknown id changes nothing but is still saved.
        if (adding)
        {
            _instance.pendingOrders.Add(orderId);
        }
        else
        {
            if (_instance.pendingOrders.Contains(orderId))
            {
                _instance.pendingOrders.Remove(orderId);
            }
        }
        // The whole list is rewritten and saved after every change, so it survives an app restart.
        PlayerPrefs.SetString("PendingOrders",OrdersToString(_instance.pendingOrders));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Use this method to verify the order status。
    /// </summary>
    public static void CheckOrder()
    {
        // Each pending order is sent once. Results come back later through the CheckResult events,
        // which remove entries from this list.
        for (int i = 0; i < _instance.pendingOrders.Count; i++)
        {
            AppicPlay.APSDK.checkOrder(_instance.pendingOrders[i]);
        }
    }
    #endregion

    #region Tools
    /// <summary>
    /// This uses one shared static builder and clears it after use. For example, ["a","b"] gives
    /// "a,b" and an empty list gives "".
    /// </summary>
    public static string OrdersToString(List<string> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            _stringBuilder.Append(list[i]);
            if (i != list.Count - 1)
            {
                _stringBuilder.Append(",");
            }
        }

        string result = _stringBuilder.ToString();
        _stringBuilder.Clear();
        return result;
    }

    private List<string> pendingOrders = new List<string>();
    private void OrdersToList(string orderStr)
    {
        // Empty entries are dropped, so a missing or empty pref leaves the list empty rather than
        // holding "".
        string[] splits = orderStr.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        if (splits.Length != 0)
        {
            pendingOrders = splits.ToList();
        }
    }
#endregion
}
