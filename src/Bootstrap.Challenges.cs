/*
 * Sets up the daily challenges in code. Three challenge levels are registered as resources and
 * added to the first DailyChallenges found. Their screen is then built with a scroll whose holder
 * takes a grid layout, a countdown label and a level-button prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using Environment = DWTD4.Environment;

public static partial class Bootstrap
{
    // The daily challenges: three levels shown over three days, and their screen with one button a
    // day before the countdown to the next one at the end of the row.
    static partial void MakeChallenges(Panel[] panels)
    {
        // Includes inactive objects and takes the first; with none in the scene, the index throws.
        var challenges = (DailyChallenges)Engine.FindComponents(typeof(DailyChallenges), true)[0];
        challenges.daysToShow = 3;
        var environments = new[] { Environment.Construction, Environment.Medieval, Environment.Space };
        for (int i = 0; i < environments.Length; i++)
        {
            // Challenge i uses the path Levels/Challenge_(i + 1) and 20 + 10 * i percent beaten:
            // 20, 30 and 40.
            var data = new LevelData { path = "Levels/Challenge_" + (i + 1), environment = environments[i], screenshotSprite = blank, pctPlayersBeaten = 20 + 10 * i };
            Engine.RegisterResource(data.path, MakeLevel("Level_Challenge_" + (i + 1), environments[i]));
            challenges.levelData.Add(data);
        }

        var panel = panels[(int)PanelID.DailyChallenges];
        var screen = Screen<PNL_DailyChallenges>(panel, MenuNav, "buttonHolder", "comingSoonTimerText");
        screen.scroll = MakeScroll(panel.transform);
        // The scroll's holder replaces the one Screen set, so the grid and the countdown go inside
        // the scroll.
        screen.buttonHolder = screen.scroll.buttonHolder;
        screen.gridLayout = screen.buttonHolder.gameObject.AddComponent<GridLayoutGroup>();
        var comingSoon = Label(Child("ComingSoon", screen.buttonHolder), "Next challenge in");
        screen.comingSoonTimerText = Add<Text>("Timer", comingSoon.transform);

        var go = Child("UI_LevelButton_Challenge", prefabs);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 600);
        var button = go.AddComponent<UI_LevelButton_Challenge>();
        Fill(button);
        button.starFills = new GameObject[3];
        // One star label per star, three in all.
        for (int i = 0; i < 3; i++)
            button.starFills[i] = Label(Child("Star" + (i + 1), go.transform), "*").gameObject;
        button.unlockedStateObjects = new[] { Label(Child("Play", go.transform), "Play").gameObject };
        screen.levelButtonPrefab = button;
    }
}
