/*
 * Shows a TimeSpan for its key in a Text, dropping the hours part, and then the minutes part, when
 * they are zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeField : UiHookup<TimeField.DataField, Text, TimeSpan>
{
    public DataField type;
    private Text text;

    public static void InitValues()
    {
    }

    private void OnEnable()
    {
        if (!text)
        {
            text = GetComponent<Text>();
            RegisterDisplayField(this, text, type);
        }
    }

    public override void UpdateField(TimeSpan time)
    {
        // Total hours fold the days in, so 1 day 2:05:03 prints 26:05:03. Five minutes three
        // seconds prints 5:03, and 42 seconds prints 42.
        if ((int)time.TotalHours > 0)
        {
            text.text = string.Format("{0}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
            return;
        }
        if ((int)time.TotalMinutes > 0)
        {
            text.text = string.Format("{0}:{1:D2}", time.Minutes, time.Seconds);
            return;
        }
        text.text = time.Seconds.ToString();
    }

    public override void HideField()
    {
        text.gameObject.SetActive(false);
    }

    public override void ShowField()
    {
        text.gameObject.SetActive(true);
    }

    public enum DataField
    {
        FppTimer,
        CoinBoostTimer,
        S2pTimer,
        S3pTimer,
        FreePenTimer
    }
}
