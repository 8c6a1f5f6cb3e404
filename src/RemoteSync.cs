/*
 * Publishes a set of tuning values as static properties, each read from Unity's RemoteSettings
 * with an inspector-set field as the fallback. Awake stores the instance and fills every property
 * at once, so readers see defaults or cached remote values before any update arrives. It then
 * subscribes, so each later RemoteSettings.Updated event refreshes all of them and asks AdManager
 * to update the banner. OnDestroy removes the subscription. Because the values are static, they
 * keep their last read values after the component is destroyed.
 */
using UnityEngine;

/// <summary>
/// Api for games to sync settings with a remote source
/// Unity Cloud fits this need
/// </summary>
public class RemoteSync : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recent instance, so a second instance replaces the first.
    /// </summary>
    public static RemoteSync Inst { get; private set; }

    /// <summary>
    /// Properties with private setters change only in OnRemoteSettingsUpdated. Those with internal
    /// setters may also be set by other code in the same assembly.
    /// </summary>
    public static bool BannerEnabled { get; private set; }
    public static float InterstitialInterval { get; private set; }
    public static float CoinBoostDurationHrs { get; private set; }
    public static float CoinBoostDurationMultiplier { get; private set; }
    public static int JackpotStarsRequired { get; private set; }
    public static int FreeAdHints { get; private set; }
    public static int RateMeLevel { get; private set; }
    public static int FppLevel { get; internal set; }
    public static int Season2PackLevel { get; internal set; }
    public static int Season3PackLevel { get; internal set; }
    public static int AdCoinsMin { get; internal set; }
    public static int AdCoinsMax { get; internal set; }
    public static int ScratchieLevelFrequency { get; internal set; }
    public static float LocalNotificationHrs1 { get; internal set; }
    public static float LocalNotificationHrs2 { get; internal set; }
    public static int DrawInRewardLevels { get; private set; }
    

    /// <summary>
    /// Fallbacks passed to each remote lookup, used when a key has no remote value. Fields with no
    /// initializer fall back to zero or false unless set in the inspector.
    /// </summary>
    [Header("Defaults")]
    [SerializeField] private bool bannerEnabled = false;
    [SerializeField] private float interstitialInterval;    
    [SerializeField] private float coinBoostDurationHrs;
    [SerializeField] private float coinBoostDurationMultiplier;
    [SerializeField] private int jackpotStarsRequired = 15;
    [SerializeField] private int freeAdHints = 2;
    [SerializeField] private int rateMeLevel = 8;
    [SerializeField] private int fppLevel = 7;
    [SerializeField] private int season2PackLevel = 83;
    [SerializeField] private int season3PackLevel = 83;
    [SerializeField] private int adCoinsMin = 100;
    [SerializeField] private int adCoinsMax = 200;
    [SerializeField] private int scratchieLevelFrequency = 3;
    [SerializeField] private float localNotificationHrs1 = 48;
    [SerializeField] private float localNotificationHrs2 = 168;
    [SerializeField] private int drawInRewardLevels = 3;

    private void Awake()
    {
        Inst = this;

        // Called before subscribing, so the statics hold real values from the first frame instead
        // of staying at false or zero until an update event fires.
        OnRemoteSettingsUpdated();
        UnityEngine.RemoteSettings.Updated += OnRemoteSettingsUpdated;
    }

    /// <summary>
    /// Re-reads every key, each named like its property. A key missing remotely yields the
    /// inspector default, not the previous remote value.
    /// </summary>
    void OnRemoteSettingsUpdated()
    {
        BannerEnabled = UnityEngine.RemoteSettings.GetBool("BannerEnabled", bannerEnabled);
        InterstitialInterval = UnityEngine.RemoteSettings.GetFloat("InterstitialInterval", interstitialInterval);
        CoinBoostDurationHrs = UnityEngine.RemoteSettings.GetFloat("CoinBoostDurationHrs", coinBoostDurationHrs);
        CoinBoostDurationMultiplier = UnityEngine.RemoteSettings.GetFloat("CoinBoostDurationMultiplier", coinBoostDurationMultiplier);
        JackpotStarsRequired = UnityEngine.RemoteSettings.GetInt("JackpotStarsRequired", jackpotStarsRequired);
        FreeAdHints = UnityEngine.RemoteSettings.GetInt("FreeAdHints", freeAdHints);
        RateMeLevel = UnityEngine.RemoteSettings.GetInt("RateMeLevel", rateMeLevel);
        FppLevel = UnityEngine.RemoteSettings.GetInt("FppLevel", fppLevel);
        Season2PackLevel = UnityEngine.RemoteSettings.GetInt("Season2PackLevel", season2PackLevel);
        Season3PackLevel = UnityEngine.RemoteSettings.GetInt("Season3PackLevel", season3PackLevel);
        AdCoinsMin = UnityEngine.RemoteSettings.GetInt("AdCoinsMin", adCoinsMin);
        AdCoinsMax = UnityEngine.RemoteSettings.GetInt("AdCoinsMax", adCoinsMax);
        ScratchieLevelFrequency = UnityEngine.RemoteSettings.GetInt("ScratchieLevelFrequency", scratchieLevelFrequency);
        LocalNotificationHrs1 = UnityEngine.RemoteSettings.GetFloat("LocalNotificationHrs1", localNotificationHrs1);
        LocalNotificationHrs2 = UnityEngine.RemoteSettings.GetFloat("LocalNotificationHrs2", localNotificationHrs2);
        DrawInRewardLevels = UnityEngine.RemoteSettings.GetInt("DrawInRewardLevels", drawInRewardLevels);
        // Runs on every refresh, including the first call from Awake, so a changed BannerEnabled
        // takes effect straight away.
        AdManager.UpdateBanner();
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the static event from calling into a destroyed component.
        UnityEngine.RemoteSettings.Updated -= OnRemoteSettingsUpdated;
    }
}
