/*
 * Daily-challenge button that maps an overall index into the challenge level list, always shows
 * the unlocked state, and each frame shows the time left before expiry in its largest whole unit.
 * Once the expiry has passed, it asks the daily challenges panel to rebuild its levels.
 */
using System;
using DWTD4;
using UnityEngine;
using UnityEngine.UI;

public class UI_LevelButton_Challenge : UI_LevelButton
{
    public Text timerText;
    public Text timeframeText;
    public Text pctPlayersBeatenText;
    public int OverallLevelIndex { get; private set; }
    

    #region Public methods
	public override void Init(int _levelIndex)
    {
        // Wraps the overall index, e.g. 7 levels and index 9 give LevelIndex 2; OverallLevelIndex
        // keeps 9 for the expiry lookup.
        LevelIndex = _levelIndex % DailyChallenges.Inst.levelData.Count;
        OverallLevelIndex = _levelIndex;
        pctPlayersBeatenText.text = DailyChallenges.Inst.levelData[LevelIndex].pctPlayersBeaten.ToString() + "%";
        screenshotImage.sprite = DailyChallenges.Inst.levelData[LevelIndex].screenshotSprite;
        characterImage.sprite = DailyChallenges.Inst.levelData[LevelIndex].CharacterArt.sprite;
        int starRating = DailyChallenges.Inst.GetStarRating(LevelIndex);
        for (int i = 0; i < starFills.Length; i++)
        {
            starFills[i].SetActive(i < starRating);
        }

        for (int i = 0; i < lockedStateObjects.Length; i++)
        {
            // Challenges have no locked state.
            lockedStateObjects[i].SetActive(false);
        }

        for (int i = 0; i < unlockedStateObjects.Length; i++)
        {
            unlockedStateObjects[i].SetActive(true);
        }
    }
    #endregion

    private void Update()
    {
        TimeSpan remainingTime = DailyChallenges.Inst.GetExpiryTime(OverallLevelIndex);
        // Negative time left means expired; the frame stops here without updating the text.
        if (remainingTime.Ticks < 0)
        {
            PNL_DailyChallenges.Inst.UpdateLevels();
            return;
        }

        // Each unit is truncated, e.g. 1 day 5 h shows "1" days, 23 h 59 min shows "23" hrs, and
        // 45 s falls through to seconds.
        if ((int)remainingTime.TotalDays > 0)
        {
            timerText.text = ((int)remainingTime.TotalDays).ToString();
            timeframeText.text = LocManager.instance.Get(LocIDs.DaysLeft);
        }
        else if ((int)remainingTime.TotalHours > 0)
        {
            timerText.text = ((int)remainingTime.TotalHours).ToString();
            timeframeText.text = LocManager.instance.Get(LocIDs.HrsLeft);
        }
        //Check if there's some time, but less than an hour, then just show minutes remaining
        else if ((int)remainingTime.TotalMinutes > 0)
        {
            timerText.text = ((int)remainingTime.TotalMinutes).ToString();
            timeframeText.text = LocManager.instance.Get(LocIDs.MinsLeft);
        }
        else
        {
            timerText.text = ((int)remainingTime.TotalSeconds).ToString();
            timeframeText.text = LocManager.instance.Get(LocIDs.SecsLeft);
        }
    }

    #region Button callbacks
    /// <summary>
    /// No unlock check here, and StartRound gets true as its second argument.
    /// </summary>
    public void BtnPlayLevel()
    {
        PanelManager.Instance.SwitchToScreen(PanelID.DailyChallenges, PanelID.HUD);
        Game.Inst.StartRound(LevelIndex, true);
        AudioController.Play("UI_LevelStart");
    }
	#endregion
}
