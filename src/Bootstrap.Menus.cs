using UnityEngine;
using UnityEngine.UI;

public static partial class Bootstrap
{
    static partial void MakeAdvent(UI_AdventCalendar calendar);

    static void MakeGameSelect(Panel[] panels)
    {
        var calendar = Screen<UI_AdventCalendar>(panels[(int)PanelID.AdventCalendar], null);
        var snap = Add<TorvaRia.HorizontalScrollSnap>("ScrollSnap", calendar.transform);
        snap.scrollRect = snap.gameObject.AddComponent<ScrollRect>();
        snap.scrollRect.content = Child("Content", snap.transform).GetComponent<RectTransform>();
        Set(calendar, "scrollSnap", snap);
        Set(calendar, "adventCardParent", snap.scrollRect.content);
        MakeAdvent(calendar);

        var select = Screen<PNL_GameSelect>(panels[(int)PanelID.GameSelect],
            new NavMenuPanel { showSettingsButton = true, showCoinBoostButton = true, showFreePenButton = true, showFppButton = true });
        select.playButtonEnvironmentSprites = new Sprite[EnvironmentCount];
        for (int i = 0; i < EnvironmentCount; i++)
            select.playButtonEnvironmentSprites[i] = blank;
        select.anims = new Animator[] { select.mainAnim, select.miniGameAnim };
        select.minAnimInterval = 5;
        select.maxAnimInterval = 10;
        Set(select, "calendarLogic", calendar);
    }

    static void MakeNav(Panel panel)
    {
        Screen<PNL_Nav>(panel, null);
        panel.gameObject.SetActive(true);
    }

    static void MakeCurrency(Panel panel)
    {
        var currency = Screen<PNL_Currency>(panel, null);
        Counter<IntField>(currency.coinIcon, "Coins").type = IntField.DataField.TotalCoins;
        Counter<IntField>(currency.hintIcon, "Hints").type = IntField.DataField.HintsAvailable;
        Counter<TextField>(currency.starDisplay.transform, "Stars").type = TextField.DataField.TotalStars;
        panel.gameObject.SetActive(true);
    }

    static T Counter<T>(Transform parent, string name) where T : Component
    {
        var go = Child(name, parent);
        go.AddComponent<Text>();
        return go.AddComponent<T>();
    }
}
