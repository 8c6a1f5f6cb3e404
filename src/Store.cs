/*
 * Records in-app purchase results and runs the store's timed offers. Purchase flags live in
 * PlayerPrefs behind static properties whose setters also push the new state to UiHookup switches.
 * Three pack offers run on repeating 48-hour windows whose start times are saved in PlayerPrefs
 * and mirrored in cached fields. Awake fills the caches, Start restarts windows that have run out,
 * and Update counts them down each frame and restarts any that expire. AwardProduct maps a product
 * id to coins, hints, pencils, sketchbooks, seasons or flags.
 */
using Ingame;
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

[RequireComponent(typeof(Purchaser))]
public class Store : MonoBehaviour
{
    private Dictionary<string, bool> remoteBundlesEnabled = new Dictionary<string, bool>();

	public const string FppStarterPackCode = "dw4fpp";

    public const string Season2PackCode = "dw4s2p";
	public const string Season3PackCode = "dw4s3pack";
	public const string PenPackCode = "dw4penpack";

    public const string NoAdsCode = "dw4noads";

	public const string SketchbookUnlockCode = "dw4sketchbookunlock";
	public const string Season2UnlockCode = "dw4seasontwounlock";
	public const string Season3UnlockCode = "dw4s3unlock";

	public const string SmallHintPackCode = "hintpack_x3";
    public const string MediumHintPackCode = "hintpack_x10";
    public const string LargeHintPackCode = "hintpack_x15";
    public const string InfiniteHintpackCode = "hints_unlimited";

    public const string SmallCoinPackCode = "dw4coins1";
    public const string MediumCoinPackCode = "dw4coins2";
    public const string LargeCoinPackCode = "dw4coins3";
    public const string HugeCoinPackCode = "dw4coins4";
    public const string MassiveCoinPackCode = "dw4coins5";
    public const string MegaCoinPackCode = "dw4coins6";

	/// <summary>
	/// These are the pencil ids unlocked by the matching pack in AwardProduct, and each one must be
	/// a key in PencilLookup.
	/// </summary>
	public LocIDs[] fppPencilCodes;
	public LocIDs[] s2pPencilCodes;
	public LocIDs[] s3pPencilCodes;
	public LocIDs[] penPackCodes;

    /// <summary>
    /// These amounts are added by the starter pack and by both season packs.
    /// </summary>
    public int fppCoins;
    public int fppHints;

    /// <summary>
    /// Holds the per-product quantity used by the generic hint and coin branches of AwardProduct.
    /// An id missing from it throws KeyNotFoundException there.
    /// </summary>
    public static Dictionary<string, int> QtyLookup { get; private set; } = new Dictionary<string, int>();

    public static Store Inst { get; private set; }

    /// <summary>
    /// Stored as 1 or 0, and a missing key reads as false. The setter passes the negated flag to
    /// the no-ads switch, so the switch receives false once the item is bought.
    /// </summary>
    public static bool NoAdsBought
    {
        get { return PlayerPrefs.GetInt("NoAdsBought", 0) == 1; }
        private set
		{
			PlayerPrefs.SetInt("NoAdsBought", value ? 1 : 0);
			UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.NoAdsButton, !value);
        }    
    }

	/// <summary>
	/// Unlike the other flags, the switch receives the flag itself, so the unlimited-hints element
	/// is turned on once bought.
	/// </summary>
	public static bool UnlimitedHintsBought
	{
		get { return PlayerPrefs.GetInt("UnlimitedHintsBought", 0) == 1; }
		private set
		{
			PlayerPrefs.SetInt("UnlimitedHintsBought", value ? 1 : 0);
			UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.UnlimitedHints, value);
		}
	}

	public static bool FppBought
	{
		get { return PlayerPrefs.GetInt("FppBought", 0) == 1; }
		private set
		{
			PlayerPrefs.SetInt("FppBought", value ? 1 : 0);
			UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.FppButton, !value);
		}
	}

	public static bool Season2PackBought
	{
		get { return PlayerPrefs.GetInt("Season2PackBought", 0) == 1; }
		private set
		{
			PlayerPrefs.SetInt("Season2PackBought", value ? 1 : 0);
			UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.Season2PackButton, !value);
		}
	}

	public static bool Season3PackBought
    {
        get { return PlayerPrefs.GetInt("Season3PackBought", 0) == 1; }
        private set
        {
            PlayerPrefs.SetInt("Season3PackBought", value ? 1 : 0);
            UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.Season3PackButton, !value);
        }
    }

	public static bool PenPackBought
	{
		// Stored as 2 rather than 1, and only a stored 2 reads as true.
		get { return PlayerPrefs.GetInt("PenPackBought", 0) == 2; }
		private set
		{
			PlayerPrefs.SetInt("PenPackBought", value ? 2 : 0);
			UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.PenPackButton, !value);
		}
	}

    public static bool FppTimerStarted
    {
        // A missing key reads as 1, so this is true on a fresh install. Whether Start then
        // restarts the window depends on the saved start time.
        get { return PlayerPrefs.GetInt("FppTimerStarted", 1) == 1; }
        set { PlayerPrefs.SetInt("FppTimerStarted", value ? 1 : 0); }
    }

    /// <summary>
    /// This fixed pattern is used to write all four start times, and it is tried first, with the
    /// invariant culture, when reading them back.
    /// </summary>
    private const string timeFormat = "dd/MM/yyyy HH:mm:ss";
    /// <summary>
    /// Start, Update and CoinBoostActive read these caches. Each setter below writes PlayerPrefs
    /// and the cache together, so the two stay in step.
    /// </summary>
    private DateTime cachedFppStartTime;
    public DateTime FppStartTime
    {
        get
        {
            // Tries the fixed pattern, then a culture-dependent parse. An empty, missing or
            // unreadable value gives default(DateTime), whose 48-hour window has long since
            // passed.
            string dateString = PlayerPrefs.GetString("FppStartTime", null);
            if (!string.IsNullOrEmpty(dateString))
            {
                DateTime dateTime = new DateTime();
                if (DateTime.TryParseExact(dateString, timeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime) || DateTime.TryParse(dateString, out dateTime))
                {
                    return dateTime;
                }
            }

            return default(DateTime);
        }
        set
        {
            PlayerPrefs.SetString("FppStartTime", value.ToString(timeFormat));
            cachedFppStartTime = value;
        }
    }
    
    public static bool S2pTimerStarted
    {
        get { return PlayerPrefs.GetInt("S2pTimerStarted", 1) == 1; }
        set { PlayerPrefs.SetInt("S2pTimerStarted", value ? 1 : 0); }
    }

    private DateTime cachedS2pStartTime;
    public DateTime S2pStartTime
    {
        get
        {
            string dateString = PlayerPrefs.GetString("S2pStartTime", null);

            if (string.IsNullOrEmpty(dateString)) return default(DateTime);
            DateTime dateTime;
            // Unlike FppStartTime, the fallback here is DateTime.Parse, which throws
            // FormatException on a value neither parse accepts.
            return DateTime.TryParseExact(dateString, timeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime) ? dateTime : DateTime.Parse(dateString);
        }
        set
        {
            PlayerPrefs.SetString("S2pStartTime", value.ToString(timeFormat));
            cachedS2pStartTime = value;
        }
    }
    
    public static bool S3pTimerStarted
    {
        get { return PlayerPrefs.GetInt("S3pTimerStarted", 1) == 1; }
        set { PlayerPrefs.SetInt("S3pTimerStarted", value ? 1 : 0); }
    }
    
    private DateTime cachedS3pStartTime;
    public DateTime S3pStartTime
    {
        get
        {
            string dateString = PlayerPrefs.GetString("S3pStartTime", null);

            if (string.IsNullOrEmpty(dateString)) return default(DateTime);
            DateTime dateTime;
            return DateTime.TryParseExact(dateString, timeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime) ? dateTime : DateTime.Parse(dateString);
        }
        set
        {
            PlayerPrefs.SetString("S3pStartTime", value.ToString(timeFormat));
            cachedS3pStartTime = value;
        }
    }

    private DateTime cachedCoinBoostStartTime;
    public DateTime CoinBoostStartTime
    {
        get
        {
            string dateString = PlayerPrefs.GetString("CoinBoostStartTime", null);
            if (!string.IsNullOrEmpty(dateString))
            {
                DateTime dateTime = new DateTime();
                if (DateTime.TryParseExact(dateString, timeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime) || DateTime.TryParse(dateString, out dateTime))
                {
                    return dateTime;
                }
            }

            return default(DateTime);
        }
        set
        {
            PlayerPrefs.SetString("CoinBoostStartTime", value.ToString(timeFormat));
            cachedCoinBoostStartTime = value;
        }
    }

    public bool CoinBoostActive
	{
		// Compares against the cache, so a start time set through the setter counts at once. The
		// duration comes from RemoteSync.CoinBoostDurationHrs.
		get { return cachedCoinBoostStartTime.AddHours(RemoteSync.CoinBoostDurationHrs) > DateTime.Now; }
	}
	
    void Awake()
    {
        Inst = this;

        // Pushes the saved unlimited-hints flag to the UI once at load, because the setter that
        // normally does this is not called here.
        UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.UnlimitedHints, UnlimitedHintsBought);

        // Runs before Start and Update, which read only these caches.
        cachedFppStartTime = FppStartTime;        
        cachedS2pStartTime = S2pStartTime;
        cachedS3pStartTime = S3pStartTime;
        cachedCoinBoostStartTime = CoinBoostStartTime;
    }

    void Start()
    {
        // Restarts the FPP and Season 2 windows when they were never started or have ended. With a
        // start at 10:00 and the current time 48 hours and one second later, the remaining time is
        // -1 second, so a new window begins now. The Season 3 window is restarted only by Update.
        if (!FppTimerStarted ||
            (cachedFppStartTime + TimeSpan.FromHours(48) - DateTime.Now).TotalSeconds <= 0)
        {
            FppStartTime = DateTime.Now;
            FppTimerStarted = true;
        }

        if (!S2pTimerStarted ||
            (cachedS2pStartTime + TimeSpan.FromHours(48) - DateTime.Now).TotalSeconds <= 0)
        {
                S2pStartTime = DateTime.Now;
                S2pTimerStarted = true;
        }
    }

    void Update()
    {
        // Each unbought pack shows the time left in its 48-hour window. Once that time turns
        // negative, the window restarts from now in that frame, and the timer text is updated on
        // the next frame.
        if (!FppBought)
        {
            TimeSpan timeUntilReset = cachedFppStartTime + TimeSpan.FromHours(48) - DateTime.Now;
            if (timeUntilReset.TotalSeconds < 0)
            {
                FppStartTime = DateTime.Now;
            }
            else
            {
                UiHookup<TimeField.DataField, Text, TimeSpan>.UpdateUiElement(TimeField.DataField.FppTimer, timeUntilReset);
            }
        }

        if (!Season2PackBought)
        {
            TimeSpan timeUntilReset = cachedS2pStartTime + TimeSpan.FromHours(48) - DateTime.Now;
            if (timeUntilReset.TotalSeconds < 0)
            {
                S2pStartTime = DateTime.Now;
            }
            else
            {
                UiHookup<TimeField.DataField, Text, TimeSpan>.UpdateUiElement(TimeField.DataField.S2pTimer, timeUntilReset);
            }
        }

        if (!Season3PackBought)
        {
            TimeSpan timeUntilReset = cachedS3pStartTime + TimeSpan.FromHours(48) - DateTime.Now;
            if (timeUntilReset.TotalSeconds < 0)
            {
                S3pStartTime = DateTime.Now;
            }
            else
            {
                UiHookup<TimeField.DataField, Text, TimeSpan>.UpdateUiElement(TimeField.DataField.S3pTimer, timeUntilReset);
            }
        }

        // The coin-boost switch is refreshed every frame, and its countdown is shown only while
        // the boost is active.
        UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.CoinBoostActive, CoinBoostActive);
        if (CoinBoostActive == true)
        {
            UiHookup<TimeField.DataField, Text, TimeSpan>.UpdateUiElement(TimeField.DataField.CoinBoostTimer, cachedCoinBoostStartTime + TimeSpan.FromHours(RemoteSync.CoinBoostDurationHrs) - DateTime.Now);
        }
    }

    void UpdateFppTimer()
    {
    }

    public void CheckFppResurface()
    {
    }

    /// <summary>
    /// Branch order matters. Exact ids are matched first, and the unlimited hint ids are checked
    /// before the id.Contains("hint") branch, which would otherwise catch them and look them up in
    /// QtyLookup. An id matching no branch is only logged.
    /// </summary>
    public void AwardProduct(string id)
    {
        Debug.Log("Awarding product: " + id);

        if (id == FppStarterPackCode)
        {
            // The starter pack also sets NoAdsBought, adds fppCoins and fppHints, and sends one
            // PencilUnlock analytics event per pencil id.
            FppBought = true;
            NoAdsBought = true;

            DWTD4.Game.TotalCoins += fppCoins;
            DWTD4.Game.HintsAvailable += fppHints;

            for (int i = 0; i < fppPencilCodes.Length; i++)
            {
                DWTD4.Game.PencilLookup[fppPencilCodes[i]].Unlocked = true;
                AnalyticsManager.SendGameAnalyticEvent($"PencilUnlock:{fppPencilCodes[i]}");
            }

			// Unlocks every sketchbook of season index 0 from index 1 on, leaving sketchbook 0
			// untouched. Sketchbooks that are already unlocked are skipped.
			for (int j = 1; j < DWTD4.Game.Inst.seasonDefinitions[0].sketchbookDefinitions.Count; j++)
			{
				if (!DWTD4.Game.Inst.GetSketchbookManuallyUnlocked(0, j))
				{
					DWTD4.Game.Inst.ManuallyUnlockSketchbook(0, j);
				}
			}
		}
        else if (id == Season2PackCode)
        {
			Season2PackBought = true;
            NoAdsBought = true;

            DWTD4.Game.TotalCoins += fppCoins;
            DWTD4.Game.HintsAvailable += fppHints;

			for (int i = 0; i < s2pPencilCodes.Length; i++)
			{
				DWTD4.Game.PencilLookup[s2pPencilCodes[i]].Unlocked = true;
				AnalyticsManager.SendGameAnalyticEvent($"PencilUnlock:{s2pPencilCodes[i]}");
			}

            // Season packs unlock every sketchbook of their season from index 0, and they grant
            // the same fppCoins and fppHints amounts as the starter pack.
            for (int j = 0; j < DWTD4.Game.Inst.seasonDefinitions[1].sketchbookDefinitions.Count; j++)
            {
                if (!DWTD4.Game.Inst.GetSketchbookManuallyUnlocked(1, j))
                {
                    DWTD4.Game.Inst.ManuallyUnlockSketchbook(1, j);
                }
            }
        }
        else if (id == Season3PackCode)
        {
			Season3PackBought = true;
			NoAdsBought = true;

            DWTD4.Game.TotalCoins += fppCoins;
            DWTD4.Game.HintsAvailable += fppHints;

			for (int i = 0; i < s3pPencilCodes.Length; i++)
			{
				DWTD4.Game.PencilLookup[s3pPencilCodes[i]].Unlocked = true;
				AnalyticsManager.SendGameAnalyticEvent($"PencilUnlock:{s3pPencilCodes[i]}");
			}

            for (int j = 0; j < DWTD4.Game.Inst.seasonDefinitions[2].sketchbookDefinitions.Count; j++)
            {
                if (!DWTD4.Game.Inst.GetSketchbookManuallyUnlocked(2, j))
                {
                    DWTD4.Game.Inst.ManuallyUnlockSketchbook(2, j);
                }
            }
        }
		else if (id == PenPackCode)
		{
			// The pen pack only sets its flag and unlocks pencils; it gives no coins, no hints and
			// no ad removal.
			PenPackBought = true;

			for (int i = 0; i < penPackCodes.Length; i++)
			{
				DWTD4.Game.PencilLookup[penPackCodes[i]].Unlocked = true;
				AnalyticsManager.SendGameAnalyticEvent($"PencilUnlock:{penPackCodes[i]}");
			}
		}
		else if (id == NoAdsCode)
        {
			NoAdsBought = true;
        }
		else if (id == InfiniteHintpackCode || id == "dw4hintsunlimited")
        {
			UnlimitedHintsBought = true;

            // The HUD hint display is refreshed only when the HUD exists and is active.
            if (PNL_HUD.Inst && PNL_HUD.Inst.isActiveAndEnabled)
            {
                PNL_HUD.Inst.RefreshHintDisplay();
            }
		}
        else if (id.Contains("hint"))
        {
            // Adds the quantity stored under this exact id, so a QtyLookup entry of 10 for the id
            // adds 10 hints.
            DWTD4.Game.HintsAvailable += QtyLookup[id];

            if (PNL_HUD.Inst.isActiveAndEnabled)
            {
                PNL_HUD.Inst.RefreshHintDisplay();
            }
        }
		else if (id.Contains("coins"))
		{
			// Coin pack ids all contain "coins" and take their amount from QtyLookup in the same
			// way.
			DWTD4.Game.TotalCoins += QtyLookup[id];
		}
		else if (id.Contains(Season2UnlockCode))
		{
			// Season unlock ids are matched by containment, and they unlock season index 1 or 2
			// without granting anything else.
			DWTD4.Game.Inst.ManuallyUnlockSeason(1);
		}
        else if (id.Contains(Season3UnlockCode))
        {
            DWTD4.Game.Inst.ManuallyUnlockSeason(2);
        }
    }
}
