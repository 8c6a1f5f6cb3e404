/*
 * Backs the game's popups: one-time shown flags kept in PlayerPrefs, a stored free-coin reward
 * amount, and button handlers for purchases, rewarded ads, feedback, notifications and quitting.
 * Rewarded-video handlers grant coins, a free pen or hints on success, and every one of them
 * unpauses audio in both callbacks. On enable it fills the season price, the free-coin amount and
 * the free pen sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PNL_Popups : MonoBehaviour
{
    public static bool RateMeShown
    {
        // Flags are stored as 1 or 0 and read as false until first set.
        get { return PlayerPrefs.GetInt("RateMeShown", 0) == 1; }
        set { PlayerPrefs.SetInt("RateMeShown", value ? 1 : 0); }
    }

    public static bool FppShown
    {
        get { return PlayerPrefs.GetInt("FppShown", 0) == 1; }
        set { PlayerPrefs.SetInt("FppShown", value ? 1 : 0); }
    }

    public static bool S2pShown
    {
        get { return PlayerPrefs.GetInt("S2pShown", 0) == 1; }
        set { PlayerPrefs.SetInt("S2pShown", value ? 1 : 0); }
    }

    public static bool S3pShown
    {
        get { return PlayerPrefs.GetInt("S3pShown", 0) == 1; }
        set { PlayerPrefs.SetInt("S3pShown", value ? 1 : 0); }
    }

	public static bool AusPackShown
	{
		// The key is built from the class and property names, "PNL_Popups.AusPackShown".
		get { return PlayerPrefs.GetInt(nameof(PNL_Popups) + "." + nameof(AusPackShown), 0) == 1; }
		set { PlayerPrefs.SetInt(nameof(PNL_Popups) + "." + nameof(AusPackShown), value ? 1 : 0); }
	}
	
    public RateMe rateMe;
    public GameObject adUnavailableOverlay;

    public UILocLabelText coinQtyLabel;
    public Text seasonUnlockPriceText;

    public Image freePenImage;

	public Text starsNeededText;

	public int CurrentFreeCoins
	{
		get
		{
			// Zero means no amount is stored, so a new one is rolled and saved; the +1 makes the
			// max inclusive, e.g. min 50 and max 100 give 50 to 100.
			var ret = PlayerPrefs.GetInt(nameof(CurrentFreeCoins), 0);
			if(ret == 0) CurrentFreeCoins = ret = UnityEngine.Random.Range(RemoteSync.AdCoinsMin, RemoteSync.AdCoinsMax+1);
			return ret;
		}
		set
		{
			PlayerPrefs.SetInt(nameof(CurrentFreeCoins), value);
		}
	}

    void OnEnable()
    {
        // The season price label is optional on this popup.
        if (seasonUnlockPriceText)
            seasonUnlockPriceText.text = Purchaser.Inst.GetPrice(DWTD4.Game.Inst.CurrentSeason.unlockProductId);

        // Reading CurrentFreeCoins here may roll and save a new amount, which the reward later
        // pays out.
        coinQtyLabel.SetSubstituteStrings(new[] { CurrentFreeCoins.ToString() });

        if (FreePens.CurrentFreePen != null)
        {
            freePenImage.sprite = FreePens.CurrentFreePen.spriteRenderer.sprite;
        }
    }

    public void BtnPurchaseSeasonUnlock()
    {
        Purchaser.Inst.PurchaseProduct(DWTD4.Game.Inst.CurrentSeason.unlockProductId);
    }

    public void BtnPurchaseNewSeasonUnlock()
    {
        Purchaser.Inst.PurchaseProduct(DWTD4.Game.Inst.seasonDefinitions.Last().unlockProductId);
    }

    public void BtnCoinBoostAd()
    {
        AdManager.ShowRewardedAd("CoinBoost", () =>
        {
            Store.Inst.CoinBoostStartTime = DateTime.Now;
            AnalyticsManager.SendGameAnalyticEvent("CoinBoost");
            AudioController.Play("UI_Buy_CoinBoost");
        });
    }

    public void BtnFreeCoins()
	{
        AppicHub.ShowRewardVideo(() =>
        {
            AudioController.UnpauseAll(0f);
            // Paid out and then cleared, so the next read rolls a fresh amount.
            DWTD4.Game.TotalCoins += CurrentFreeCoins;
            CurrentFreeCoins = 0;
            PanelManager.Instance.popupController.PopupConfirmed();
            AudioController.Play("UI_Buy_CoinBoost");
        }, () =>
        {
            AudioController.UnpauseAll(0f);
        });
    }

    internal void SetStarsNeeded(int stars)
    {
		// Shown as the plain number.
		starsNeededText.text = $"{stars}";
	}

	public void BtnFreePen()
    {
        AppicHub.ShowRewardVideo(() =>
        {
            AudioController.UnpauseAll(0f);
            FreePens.Inst.ClaimFreePen();
            PanelManager.Instance.popupController.PopupConfirmed();
            AudioController.Play("UI_Buy_CoinBoost");
        }, () =>
        {
            AudioController.UnpauseAll(0f);
        });
    }

	public void ShowRateMe()
    {
        rateMe.ShowRateMe();
    }

    public void GetFreeHints()
    {
        AppicHub.ShowRewardVideo(() =>
        {
            AudioController.UnpauseAll(0f);
            // Grants two hints and then runs the HUD hint action.
            DWTD4.Game.HintsAvailable += 2;
            PNL_HUD.Inst.BtnHint();
        }, () =>
        {
            AudioController.UnpauseAll(0f);
        });
    }

    public void OpenCurrentSeason()
    {
        PNL_SeasonSelect.Inst.OpenCurrentSeason();
    }

    public void OpenSeason(int seasonIndex)
    {
        PNL_SeasonSelect.Inst.OpenSeason(seasonIndex);
    }

    /// <summary>
    /// The feedback buttons only send an analytics event.
    /// </summary>
    public void BtnFeedbackTooEasy()
    {
        AnalyticsManager.SendGameAnalyticEvent("Feedback:TooEasy");
    }

    public void BtnFeedbackTooHard()
    {
        AnalyticsManager.SendGameAnalyticEvent("Feedback:TooHard");
    }

    public void BtnFeedbackTooManyAds()
    {
        AnalyticsManager.SendGameAnalyticEvent("Feedback:TooManyAds");
    }

    public void BtnFeedbackNotEnoughVariety()
    {
        AnalyticsManager.SendGameAnalyticEvent("Feedback:NotEnoughVariety");
    }

    public void BtnNotifications()
    {
        Debug.Log("Attempting to register for local notifications");

        // The Yes choice is logged to analytics before registration is requested.
        AnalyticsManager.SendGameAnalyticEvent("Notifications:Yes");

        LocalNotificationsManager.RegisterForLocalNotifications();
    }

    public void BtnDeclineNotifications()
    {
        AnalyticsManager.SendGameAnalyticEvent("Notifications:No");
    }

    public void BtnQuit()
    {
        Application.Quit();
    }
}
