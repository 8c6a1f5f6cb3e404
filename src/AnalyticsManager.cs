/*
 * Keeps install-wide counters and flags in PlayerPrefs and turns some of them into named analytics
 * events: the first interaction, death-count milestones, and hint use with the level index. On
 * first boot, Start places the player in sketchbook group 0 or 1 at random and stores it. Group 1
 * switches on the new sketchbook FTUE in Game at every start. Each send method first runs
 * CheckDimensionSet, which raises a flag once per run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class AnalyticsManager : MonoBehaviour
{
    const string TenjinApiKey = "YOUR_TENJIN_API_KEY";

    /// <summary>
    /// Only these death totals send an event; totals between or beyond them send nothing.
    /// </summary>
    static readonly List<int> DeathMilestones = new List<int>() { 1, 5, 10, 20, 30, 40, 50 };
    static bool dimensionSet = false;

    static bool FirstBoot
    {
        // Reads true when the key is absent, so a fresh install counts as first boot.
        get => PlayerPrefs.GetInt("FirstBoot", 1) == 1;
        set => PlayerPrefs.SetInt("FirstBoot", value ? 1 : 0);
    }
    static bool FirstInteraction
    {
        get => PlayerPrefs.GetInt("FirstInteraction", 0) == 1;
        set => PlayerPrefs.SetInt("FirstInteraction", value ? 1 : 0);
    }
    static int TotalDeaths
    {
        get => PlayerPrefs.GetInt("TotalDeaths", 0);
        set => PlayerPrefs.SetInt("TotalDeaths", value);
    }
    public static int PurchasesMade
    {
        get => PlayerPrefs.GetInt("PurchasesMade", 0);
        set => PlayerPrefs.SetInt("PurchasesMade", value);
    }

    public static int NewFtueSketchbookGroup
    {
        get => PlayerPrefs.GetInt("NewFtueSketchbookGroup", 0);
        set => PlayerPrefs.SetInt("NewFtueSketchbookGroup", value);
    }

    void Awake()
    {
    }

    void Start()
    {
        if (FirstBoot)
        {
            // Random.Range with int bounds excludes the upper bound, so the group is 0 or 1.
            NewFtueSketchbookGroup = UnityEngine.Random.Range(0, 2);

            FirstBoot = false;
        }

        if (NewFtueSketchbookGroup == 1)
            DWTD4.Game.Inst.SetNewFtueSketchbook();
    }

    public static void CheckFirstInteraction()
    {
        // The flag is persisted, so this event is sent once per install, not once per session.
        if (!FirstInteraction)
        {
            FirstInteraction = true;

            SendGameAnalyticEvent("FirstInteraction");
        }
    }

    public static void LogDeath()
    {
        // The total is incremented before the check, so the first death sends DeathMilestone:1,
        // the fifth sends DeathMilestone:5 and the sixth sends nothing.
        TotalDeaths++;

        if (DeathMilestones.Contains(TotalDeaths))
        {
            SendGameAnalyticEvent(string.Format("DeathMilestone:{0}", TotalDeaths));
        }
    }

    public static void LogHint()
    {
        // For overall level index 12, this gives ChallengeHintUsed:12 in a daily challenge and
        // HintUsed:12 otherwise.
        var challenge = DWTD4.Game.IsInDailyChallenge ? "Challenge" : "";

        SendGameAnalyticEvent(string.Format("{0}HintUsed:{1}", challenge, DWTD4.Game.Inst.OverallLevelIndex));
    }

    static void CheckDimensionSet()
    {
        if (!dimensionSet)
        {
            dimensionSet = true;
        }
    }

    public static void SendGameAnalyticEvent(string _name)
    {
        CheckDimensionSet();
    }

    public static void SendGameAnalyticEvent(string _name, float _value)
    {
        CheckDimensionSet();
    }

    public static void SendGameAnalyticEventWithSessionTime(string _name)
    {
        CheckDimensionSet();

        float minutes = (float)PlayTimeTracker.GlobalPlayTime.TotalMinutes;
    }

    public static void SendScreenVisitEvent(PanelID _panel)
    {
        CheckDimensionSet();
    }

    public static void SendTenjinEvent(string eventString)
    {

    }

    public static void ValidateRecipt(Product _product)
    {
    }

    public static bool Validate(string _receipt)
    {
        return false;
    }

    void OnApplicationPause(bool isPaused)
    {
    }
}
