/*
 * Tracks daily challenge levels and their best star ratings in PlayerPrefs. Challenge slots map to
 * overall level indices by the days elapsed since FirstExpiry.
 */
using UnityEngine;
using Malee;
using System;
using UnityEngine.SocialPlatforms;

public class DailyChallenges : MonoBehaviour
{
    [Reorderable]
    public LevelDataList levelData;
    public int daysToShow;
    public static DailyChallenges Inst { get; private set; }

    readonly DateTime FirstExpiry = new DateTime(2019, 9, 4);

    public int GetStarRating(int levelIndex)
    {
        return PlayerPrefs.GetInt(string.Format("DailyChallenge_StarRating_{0}", levelIndex), 0);
    }

    public void SetStarRating(int levelIndex, int stars)
    {
        // Only raises the stored rating, never lowers it.
        if (stars > GetStarRating(levelIndex))
            PlayerPrefs.SetInt(string.Format("DailyChallenge_StarRating_{0}", levelIndex), stars);
    }

    void Awake()
    {
        Inst = this;
    }

    internal int GetOverallLevelIndex(int i)
    {
        // Days are rounded up and clamped at zero: 2.5 days after FirstExpiry gives offset 3, so
        // slot 0 maps to index 3.
        var offset = Mathf.Max(Mathf.CeilToInt((float)(DateTime.Now - FirstExpiry).TotalDays), 0);

        return i + offset;
    }

    internal TimeSpan GetExpiryTime(int levelIndex)
    {
        // Negative once that level's expiry has passed.
        return FirstExpiry.AddDays(levelIndex) - DateTime.Now;
    }

    [Serializable] public class LevelDataList : ReorderableArray<LevelData> { }

}
