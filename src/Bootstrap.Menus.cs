/*
 * Builds the menu screens: the advent calendar, game select, the minigame chooser, the season,
 * sketchbook and level select screens with their button prefabs, the nav bar and the currency bar.
 * MakeGameSelect builds the calendar first, because game select receives it as its calendarLogic,
 * and then builds the three select screens in turn. MakeScroll, Counter and Label are shared
 * helpers. MakeScroll makes a scroll whose content is its button holder, Counter puts a Text plus
 * a data-bound field on a new child, and Label adds a Text to an existing object.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Bootstrap
{
    /// <summary>
    /// Called once the calendar's scroll snap and card parent are set.
    /// </summary>
    static partial void MakeAdvent(UI_AdventCalendar calendar);

    /// <summary>
    /// Expression-bodied, so each read makes a fresh NavMenuPanel and no two screens share one.
    /// </summary>
    static NavMenuPanel MenuNav => new NavMenuPanel { showHomeButton = true, showSettingsButton = true, showBackButton = true, showFreePenButton = true };

    static void MakeGameSelect(Panel[] panels)
    {
        var calendar = Screen<UI_AdventCalendar>(panels[(int)PanelID.AdventCalendar], null);
        var snap = Add<TorvaRia.HorizontalScrollSnap>("ScrollSnap", calendar.transform);
        snap.scrollRect = snap.gameObject.AddComponent<ScrollRect>();
        // This content RectTransform doubles as the card parent set below.
        snap.scrollRect.content = Child("Content", snap.transform).GetComponent<RectTransform>();
        Set(calendar, "scrollSnap", snap);
        Set(calendar, "adventCardParent", snap.scrollRect.content);
        MakeAdvent(calendar);

        var select = Screen<PNL_GameSelect>(panels[(int)PanelID.GameSelect],
            new NavMenuPanel { showSettingsButton = true, showCoinBoostButton = true, showFreePenButton = true, showFppButton = true });
        select.playButtonEnvironmentSprites = new Sprite[EnvironmentCount];
        for (int i = 0; i < EnvironmentCount; i++)
            select.playButtonEnvironmentSprites[i] = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4);
        // Only the main and minigame animators go in anims; the play button's animator gets the
        // same clips but is left out.
        select.anims = new Animator[] { select.mainAnim, select.miniGameAnim };
        foreach (var anim in new[] { select.mainAnim, select.miniGameAnim, select.playButtonAnim })
            Engine.SetAnimatorClips(anim, null, new AnimClip("Idle", 1f), new AnimClip("FTUEIdle", 1f) { loop = true });
        select.minAnimInterval = 5;
        select.maxAnimInterval = 10;
        Set(select, "calendarLogic", calendar);
        foreach (var badge in new[] { select.levelSelectNotificaion, select.storetNotificaion, select.pensNotificaion, select.dailyChallengesNotificaion, select.minigamesNotificaion })
            Label(badge, "new");

        // The minigame chooser opens over game select and stills its animations.
        Screen<GameSelectAnimToggler>(panels[(int)PanelID.Choose], new NavMenuPanel { showBackButton = true, showSettingsButton = true });
        MakeSeasonSelect(panels[(int)PanelID.SeasonSelect]);
        MakeSketchbookSelect(panels[(int)PanelID.SketchbookSelect]);
        MakeLevelSelect(panels[(int)PanelID.LevelSelect]);
    }

    static void MakeSeasonSelect(Panel panel)
    {
        var select = Screen<PNL_SeasonSelect>(panel, MenuNav, "buttonHolder");
        select.scroll = MakeScroll(panel.transform);
        select.buttonHolder = select.scroll.buttonHolder;
        select.gridLayout = select.buttonHolder.gameObject.AddComponent<GridLayoutGroup>();
        // Hidden here, while the sketchbook screen's unlock button stays visible.
        Label(select.unlockNowButton, "Unlock now").gameObject.SetActive(false);

        var go = Child("SeasonButton", prefabs);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
        var button = go.AddComponent<UI_SeasonButton>();
        Fill(button);
        button.animScale = 1;
        button.comingSoonAnim = Prefab("ComingSoonAnim");
        // Two of each element, and index i ties title i, coming-soon text i and play button i
        // together.
        button.titleText = new UILocLabelText[2];
        button.comingSoonText = new GameObject[2];
        button.playButtons = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            var title = Label(Child("Title" + i, go.transform), "");
            button.titleText[i] = title.gameObject.AddComponent<UILocLabelText>();
            // Each title's csvLineNo is the integer value of LocIDs.Season_Number.
            button.titleText[i].csvLineNo = (int)LocIDs.Season_Number;
            button.comingSoonText[i] = Label(Child("ComingSoon" + i, go.transform), "Coming soon").gameObject;
            button.playButtons[i] = Label(Child("Play" + i, go.transform), "Play").gameObject;
        }
        select.seasonButtonPrefab = button;
    }

    static void MakeSketchbookSelect(Panel panel)
    {
        var select = Screen<PNL_SketchbookSelect>(panel, MenuNav, "buttonHolder");
        select.scroll = MakeScroll(panel.transform);
        select.buttonHolder = select.scroll.buttonHolder;
        select.gridLayout = select.buttonHolder.gameObject.AddComponent<GridLayoutGroup>();
        Label(select.unlockNowButton, "Unlock now");

        var go = Child("SketchbookButton", prefabs);
        // Sketchbook buttons are 600 square, narrower than the 800 by 600 season buttons.
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 600);
        var button = go.AddComponent<UI_SketchbookButton>();
        Fill(button);
        button.levelTexts = new[] { Add<Text>("Levels", go.transform) };
        Label(button.comingSoonState, "Coming soon");
        Engine.SetAnimatorClips(button.anim, null, new AnimClip("Locked", 1f), new AnimClip("Unlocked", 1f), new AnimClip("Unlock", 1f));
        select.sketchbookButtonPrefab = button;
    }

    static void MakeLevelSelect(Panel panel)
    {
        var select = Screen<PNL_LevelSelect>(panel, MenuNav);
        Label(select.leftButton, "<");
        Label(select.rightButton, ">");
        Label(select.unlockButton, "Unlock");
        var go = Child("LevelButton", prefabs);
        var button = go.AddComponent<UI_LevelButton>();
        Fill(button);
        // Three stars, each a child labelled *.
        button.starFills = new GameObject[3];
        for (int i = 0; i < 3; i++)
            button.starFills[i] = Label(Child("Star" + (i + 1), go.transform), "*").gameObject;
        button.lockedStateObjects = new[] { Label(Child("Locked", go.transform), "locked").gameObject };
        button.unlockedStateObjects = new[] { Child("Unlocked", go.transform) };
        select.levelButtonPrefab = button;
    }

    static ScrollSnap MakeScroll(Transform parent)
    {
        var scroll = Add<ScrollSnap>("Scroll", parent);
        scroll.buttonScroll = scroll.gameObject.AddComponent<ScrollRect>();
        scroll.buttonHolder = Child("Buttons", scroll.transform).GetComponent<RectTransform>();
        scroll.buttonScroll.content = scroll.buttonHolder;
        // Both keys have tangent 1, so the curve is the straight line y = x between 0 and 1; for
        // example, 0.5 maps to 0.5.
        scroll.snapCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
        return scroll;
    }

    static void MakeNav(Panel panel)
    {
        var nav = Screen<PNL_Nav>(panel, null);
        Label(nav.homeButton, "Home");
        Label(nav.settingsButton, "Settings");
        Label(nav.backButton, "Back");
        Label(nav.coinBoostButton, "Coin boost");
        Label(nav.freePenButton, "Free pen");
        // The nav and currency bars are the only panels this file switches on.
        panel.gameObject.SetActive(true);
    }

    static void MakeCurrency(Panel panel)
    {
        var currency = Screen<PNL_Currency>(panel, null);
        Counter<IntField>(currency.coinIcon, "Coins").type = IntField.DataField.TotalCoins;
        Counter<IntField>(currency.hintIcon, "Hints").type = IntField.DataField.HintsAvailable;
        // Stars use TextFieldNoLoc with TextField's data field, while coins and hints use
        // IntField.
        Counter<TextFieldNoLoc>(currency.starDisplay.transform, "Stars").type = TextField.DataField.TotalStars;
        panel.gameObject.SetActive(true);
    }

    static T Counter<T>(Transform parent, string name) where T : Component
    {
        // The new child gets a Text first and then T, so T shares its object with that Text.
        var go = Child(name, parent);
        go.AddComponent<Text>();
        return go.AddComponent<T>();
    }

    static Text Label(GameObject go, string text)
    {
        var label = go.AddComponent<Text>();
        label.text = text;
        return label;
    }
}
