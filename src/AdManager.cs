/*
 * Coordinates ad playback for the game. While an ad runs, it mutes sound and music and raises
 * AdActive. When the ad ends, it restores audio according to the settings and, if the reward flag
 * is set, runs the callback stored by ShowRewardedAd. Interstitial pacing compares the last-shown
 * time kept in PlayerPrefs with RemoteSync.InterstitialInterval, and the requested banner state is
 * kept in a static flag so UpdateBanner can apply it again. The static entry points reach the
 * scene instance through Inst, so Awake must have run before any of them is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    const string IronSourceAppKeyIOS = "YOUR_IRONSOURCE_APP_KEY_IOS";
    const string IronSourceAppKeyAndroid = "YOUR_IRONSOURCE_APP_KEY_ANDROID";

    public static AdManager Inst { get; private set; }
    public static bool AdActive { get; private set; }

    public bool debugForceBannerOn;
    WaitForSeconds rewardDelay = new WaitForSeconds(0.2f);

    /// <summary>
    /// Set only by RewardedAdSuccessful and cleared when a rewarded ad or interstitial check
    /// starts, so a success from an earlier ad is not carried into the next one.
    /// </summary>
    static bool giveReward;
    static System.Action onRewardedAdSuccess;
    static bool bannerShowing = false;

    /// <summary>
    /// The time is stored as a DateTime string. When nothing is stored yet, the getter saves the
    /// current time and returns it, so the first interval is counted from the first read instead of
    /// making an ad due at once.
    /// </summary>
    static DateTime LastInterstitital
    {
        get
        {
            var val = PlayerPrefs.GetString("LastInterstitital", null);

            if (string.IsNullOrEmpty(val))
            {
                var now = DateTime.Now;

                LastInterstitital = now;

                return now;
            }

            return DateTime.Parse(val, CultureInfo.InvariantCulture);
        }
        set => PlayerPrefs.SetString("LastInterstitital", value.ToString(CultureInfo.InvariantCulture));
    }

    void Awake()
    {
        Inst = this;
    }

    void Start()
    {
    }

    void AdStart()
    {
        DWTD4.Settings.Inst.SetSoundMute(true);
        DWTD4.Settings.Inst.SetMusicMute(true);

        AdActive = true;
    }

    void AdEnd()
    {
        // Reward handling runs in a coroutine, so audio is restored and the callback runs only
        // after the rewardDelay wait.
        StartCoroutine(CheckRewardCr());

        LastInterstitital = DateTime.Now;

        AdActive = false;
    }

    IEnumerator CheckRewardCr()
    {
        yield return rewardDelay;
        // Audio is switched back on only when SoundMuted and MusicMuted report unmuted.
        if (!DWTD4.Settings.Inst.SoundMuted)
        {
            DWTD4.Settings.Inst.SetSoundMute(false);
        }
        if (!DWTD4.Settings.Inst.MusicMuted)
        {
            DWTD4.Settings.Inst.SetMusicMute(false);
        }
        if (giveReward)
        {
            onRewardedAdSuccess?.Invoke();
        }
    }

    void OnApplicationPause(bool isPaused)
    {
    }

    internal static bool ShowRewardedAd(string placement, Action _onSuccess)
    {
        // In the editor, the success callback runs at once and no ad flow starts.
        if (Application.isEditor)
        {
            _onSuccess?.Invoke();

            return true;
        }
        else
        {
            giveReward = false;

            Inst.StartCoroutine(DelayedRewardedAdRoutine(placement, _onSuccess));

            return true;
        }
    }

    static IEnumerator DelayedRewardedAdRoutine(string _placement, Action _onSuccess)
    {
        Inst.AdStart();

        yield return new WaitForSeconds(0.2f);

        // The callback is stored only after the 0.2 s wait, and CheckRewardCr invokes it only if
        // giveReward has been set by then.
        onRewardedAdSuccess = _onSuccess;
        if (!AppicHub.IsRewardVideoAvailable())
        {
            Inst.AdEnd();
            AudioController.UnpauseAll();
        }
        AppicHub.ShowRewardVideo(() => { Inst.RewardedAdSuccessful(); Inst.AdEnd(); AudioController.UnpauseAll(); }, () => { Inst.AdEnd(); AudioController.UnpauseAll(); });
    }

    void RewardedAdSuccessful()
    {
        Debug.Log("Rewarded Ad Success");

        giveReward = true;
    }

    public static void SetBannerShown(bool shown)
    {
        // Once a banner has been asked for, each call shows it while banners are enabled (or forced
        // on) and hides it otherwise; the editor shows the placeholder. bannerShowing keeps the
        // request, so UpdateBanner applies it again.
        bool needsUiUpdate = shown || bannerShowing;

        if (needsUiUpdate)
        {
            needsUiUpdate = shown && (RemoteSync.BannerEnabled || Inst.debugForceBannerOn);

            if (Application.isEditor)
            {
                BannerPlaceholder.Inst.gameObject.SetActive(needsUiUpdate);
            }
        }

        bannerShowing = shown;
    }

    public static void UpdateBanner()
    {
        // Applies the last requested state again, so a change in RemoteSync.BannerEnabled or
        // debugForceBannerOn is evaluated with the same request.
        SetBannerShown(bannerShowing);
    }

    public static void CheckForInterstitial()
    {
        giveReward = false;

        // No interstitial is shown once No Ads is bought, before the rate-me popup has been shown,
        // or on a segment where a hint was used.
        if (Store.NoAdsBought || !PNL_Popups.RateMeShown)
            return;
        if (DWTD4.Game.Inst.CurrentLevelSegment != null && DWTD4.Game.Inst.CurrentLevelSegment.HintUsed)
            return;

        // Example: with an interval of 90 and the last ad 100 seconds ago, needsAd is true; with
        // the last ad 80 seconds ago, it is false.
        var needsAd = LastInterstitital.AddSeconds(RemoteSync.InterstitialInterval) < DateTime.Now;

        if (needsAd)
        {
            Inst.StartCoroutine(DelayedInterstitialAdRoutine());
        }
    }

    static IEnumerator DelayedInterstitialAdRoutine()
    {
        Inst.AdStart();

        yield return new WaitForSeconds(0.2f);
        if (!AppicHub.IsInterstitialAvailable(AppicHub.GetInterstitialId(0)))
        {
            Inst.AdEnd();
            AudioController.UnpauseAll();
        }
        AppicHub.ShowInterstitial("", () => { Inst.AdEnd(); AudioController.UnpauseAll(); });
    }
}
