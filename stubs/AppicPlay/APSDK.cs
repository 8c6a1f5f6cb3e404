// Stand-in for the AppicPlay ads and payments SDK (no network): ads answer at once as
// APSDKHost.NextAdResult says; splash and banners are recorded only; payments fail (unpaid) and
// order checks fail.
using System;

namespace AppicPlay
{
    public static class APSDK
    {
        public enum BANNER_SIZE
        {
            Standard
        }

        public static event Action<string> splashPresentSuccess;
        public static event Action<string, string> splashPresentFail;
        public static event Action<string> splashADClick;
        public static event Action<string> splashADDismiss;
        public static event Action<string> interstitialADLoadSuccess;
        public static event Action<string, string> interstitialADLoadFail;
        public static event Action<string> interstitialADClick;
        public static event Action<string> interstitialADPresent;
        public static event Action<string, string> interstitialShowFail;
        public static event Action<string> interstitialADDismiss;
        public static event Action rewardVideoADPresentSuccess;
        public static event Action<string> rewardVideoADPresentFail;
        public static event Action rewardVideoADPresentComplete;
        public static event Action rewardVideoADPresentSkip;
        public static event Action<string> bannerLoadComplete;
        public static event Action<string, string> bannerLoadFailed;
        public static event Action<string> bannerPresentScreen;
        public static event Action<string> bannerPresentScreenDismissed;
        public static event Action<string, string> PaySuccess;
        public static event Action<string, string, int, string> PayFailed;
        public static event Action<string> CheckOrderFailed;
        public static event Action<string> CheckResultOrderCompleted;
        public static event Action<string> CheckResultOrderNotCompleted;
        public static event Action<string> CheckResultOrderCompletedAndHasAlreadyCheckedBefore;

        static bool AdsAvailable
        {
            get { return APSDKHost.NextAdResult != AdResult.None; }
        }

        public static void init(string appInfo)
        {
            APSDKHost.Calls.Add("init " + appInfo);
        }

        public static bool isRewardVideoADAvaliable()
        {
            return AdsAvailable;
        }

        public static bool isInterstitialAvaliable(string slotId)
        {
            return AdsAvailable;
        }

        public static void loadInterstitial(string slotId)
        {
            APSDKHost.Calls.Add("loadInterstitial " + slotId);
            if (AdsAvailable)
            {
                interstitialADLoadSuccess?.Invoke(slotId);
            }
            else
            {
                interstitialADLoadFail?.Invoke(slotId, "no ad available");
            }
        }

        public static void showInterstitial(string slotId)
        {
            APSDKHost.Calls.Add("showInterstitial " + slotId);
            if (!AdsAvailable)
            {
                interstitialShowFail?.Invoke(slotId, "no ad available");
                return;
            }
            interstitialADPresent?.Invoke(slotId);
            interstitialADDismiss?.Invoke(slotId);
        }

        public static void showRewardVideoAD()
        {
            APSDKHost.Calls.Add("showRewardVideoAD");
            if (!AdsAvailable)
            {
                rewardVideoADPresentFail?.Invoke("no ad available");
                return;
            }
            rewardVideoADPresentSuccess?.Invoke();
            if (APSDKHost.NextAdResult == AdResult.Skip)
            {
                rewardVideoADPresentSkip?.Invoke();
            }
            else
            {
                rewardVideoADPresentComplete?.Invoke();
            }
        }

        public static void showSplash(string slotId)
        {
            APSDKHost.Calls.Add("showSplash " + slotId);
        }

        /// <summary>
        /// bannerSize, x and y are ignored: this stub only records the slot id, while the SDK
        /// itself uses them to size and place the banner.
        /// </summary>
        public static void loadAndPresentBanner(string slotId, BANNER_SIZE bannerSize, int x, int y)
        {
            APSDKHost.Calls.Add("loadAndPresentBanner " + slotId);
        }

        public static void showBanner(string slotId)
        {
            APSDKHost.Calls.Add("showBanner " + slotId);
        }

        public static void hideBanner(string slotId)
        {
            APSDKHost.Calls.Add("hideBanner " + slotId);
        }

        public static void removeAndDestroyBanner(string slotId)
        {
            APSDKHost.Calls.Add("removeAndDestroyBanner " + slotId);
        }

        public static void pay(string iapId, string orderId)
        {
            APSDKHost.Calls.Add("pay " + iapId + " " + orderId);
            PayFailed?.Invoke(iapId, orderId, -1, "unpaid");
        }

        public static void checkOrder(string orderId)
        {
            APSDKHost.Calls.Add("checkOrder " + orderId);
            CheckOrderFailed?.Invoke(orderId);
        }
    }
}
