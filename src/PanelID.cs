/// <summary>
/// One value per screen; the value is the screen's index in PanelManager.panels.
/// </summary>
public enum PanelID
{
    MainMenu = 0,
    GameSelect = 1,
    SeasonSelect = 2,
    SketchbookSelect = 3,
    LevelSelect = 4,
    HUD = 5,
    EOR = 6,
    Nav = 7,
    Currency = 8,
    PencilSelect = 9,
    Store = 10,
    Settings = 11,
    Jackpot = 12,
    Scratchie = 13,
    DailyChallenges = 14,
    DrawInSelect = 15,
    DrawIn = 16,
    ColourItSelect = 17,
    ColourIt = 18,
    AdventCalendar = 19,
    Choose = 20
}
