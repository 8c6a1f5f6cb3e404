/*
 * Runs the game-select screen around a static quick-play pointer (season, sketchbook, level) that
 * the play button launches. It shows the level number and environment sprite for that pointer,
 * sets update badges from PlayerPrefs flags and plays idle clips on the menu animators one at a
 * time, in shuffled order, at random intervals. SetQuickPlay copies the pointer from the game's
 * current position, and IncrementQuickPlay advances it when the end-of-round panel leaves a level.
 */
using UnityEngine;
using EdBase;
using ClockStone;
using UnityEngine.UI;
using DWTD4.UI;
using System;

public class PNL_GameSelect : MonoBehaviour
{
    public Text levelNumberText;
    public static PNL_GameSelect Inst
    {
        get; private set;
    }
    /// <summary>
    /// Resolves the static quick-play pointer against the game's season definitions.
    /// </summary>
    public LevelData QuickPlayLevel
    {
        get { return DWTD4.Game.Inst.seasonDefinitions[quickPlaySeasonIndex].sketchbookDefinitions[quickPlaySketchbookIndex].levelPaths[quickPlayLevelIndex]; }
    }
    public Sprite[] playButtonEnvironmentSprites;
    public Image playButtonImage;
    public Animator playButtonAnim;
    public static bool LevelSelectUpdateSeen
    {
        // Unlike the other flags, this one defaults to seen (1), so its badge stays hidden until
        // something stores 0.
        get { return PlayerPrefs.GetInt("LevelSelectUpdateSeen", 1) == 1; }
        set { PlayerPrefs.SetInt("LevelSelectUpdateSeen", value ? 1 : 0); }
    }
    public static bool StoreUpdateSeen
    {
        get { return PlayerPrefs.GetInt("StoreUpdateSeen", 0) == 1; }
        set { PlayerPrefs.SetInt("StoreUpdateSeen", value ? 1 : 0); }
    }
    public static bool PensUpdateSeen
    {
        get { return PlayerPrefs.GetInt("PensUpdateSeen", 0) == 1; }
        set { PlayerPrefs.SetInt("PensUpdateSeen", value ? 1 : 0); }
    }
    public static bool DailyChallengesUpdateSeen
    {
        get { return PlayerPrefs.GetInt("DailyChallengesUpdateSeen", 0) == 1; }
        set { PlayerPrefs.SetInt("DailyChallengesUpdateSeen", value ? 1 : 0); }
    }
    public static bool MinigamesUpdateSeen
    {
        get { return PlayerPrefs.GetInt("MinigamesUpdateSeen", 0) == 1; }
        set { PlayerPrefs.SetInt("MinigamesUpdateSeen", value ? 1 : 0); }
    }
    public Animator[] anims;
    public Animator miniGameAnim,
    mainAnim;
    Animator[] shuffledAnims;
    /// <summary>
    /// -1 forces a shuffle on the first timed Update.
    /// </summary>
    int animIndex = -1;
    public float minAnimInterval,
    maxAnimInterval;
    float nextAnimTime;
    [Header("Notifications")]
    public GameObject levelSelectNotificaion,
    storetNotificaion,
    pensNotificaion,
    dailyChallengesNotificaion,
    minigamesNotificaion;

    [Header("Advent Calendar")]
    [SerializeField] private UI_AdventCalendar calendarLogic;
    [SerializeField] private GameObject calendarButton;

    private static int quickPlaySeasonIndex,
    quickPlaySketchbookIndex,
    quickPlayLevelIndex;

    void Awake()
    {
        Inst = this;
        nextAnimTime = Time.time + UnityEngine.Random.Range(minAnimInterval, maxAnimInterval);
        // Waits one frame, then disables every animator except the minigame one, so the others
        // play only when Update picks them.
        StartCoroutine(EdUtils.NextFrame(() =>
        {
            for (int i = 0; i < anims.Length; i++)
            {
                if (anims[i] != miniGameAnim)
                {
                    anims[i].enabled = false;
                }
            }
        }));
        // The pointer is seeded only if the game instance already exists.
        if (DWTD4.Game.Inst)
        {
            SetQuickPlay();
        }

        // Advent calendar logic
        calendarLogic.InitializeData();
        bool showCalendar = DateTime.Now.Year == 2019 && DateTime.Now.Month == 12;
        showCalendar = false;

        calendarButton.SetActive(showCalendar);
        if (showCalendar)
        {
            Debug.Log("Pending Calendar popup logic");
            if (DWTD4.Game.Inst.GetStarRating(0, 0, 0) != 0)
            {
                UI_AdventCalendar.instance.CheckForShowOnLaunch();
            }

        }

    }
    // Use this for initialization
    void OnEnable()
    {
        // Waits until DWTD4.Game.Inst exists, since the level number, sprite and star total all
        // depend on it. The environment enum value indexes playButtonEnvironmentSprites directly.
        // Idle animations are switched on only when no popup is showing.
        StartCoroutine(EdUtils.WaitForCondition(() => DWTD4.Game.Inst, () =>
        {
            levelNumberText.text = (DWTD4.Game.Inst.GetSketchbookStartIndex(quickPlaySeasonIndex, quickPlaySketchbookIndex) + quickPlayLevelIndex + 1).ToString();
            playButtonImage.sprite = playButtonEnvironmentSprites[(int)QuickPlayLevel.environment];
            if (DWTD4.Game.TotalStars == 0)
            {
                playButtonAnim.Play("FTUEIdle", 0, 0);
            }
            levelSelectNotificaion.SetActive(!LevelSelectUpdateSeen);
            storetNotificaion.SetActive(!StoreUpdateSeen);
            pensNotificaion.SetActive(!PensUpdateSeen);
            dailyChallengesNotificaion.SetActive(!DailyChallengesUpdateSeen);
            minigamesNotificaion.SetActive(!MinigamesUpdateSeen);
            if (!PanelManager.Instance.popupController.gameObject.activeSelf)
            {
                ToggleAnims(true);
            }
        }));
    }

    // Update is called once per frame
    void Update()
    {
        // After a full pass through the shuffled order it reshuffles. Each step enables one
        // animator, restarts its Idle clip and schedules the next step. With four animators, each
        // plays once per cycle.
        if (Time.time > nextAnimTime)
        {
            if (animIndex < 0 || animIndex >= anims.Length)
            {
                shuffledAnims = EdUtils.Shuffled(anims);
                animIndex = 0;
            }
            shuffledAnims[animIndex].enabled = true;
            shuffledAnims[animIndex++].Play("Idle", 0, 0);
            nextAnimTime = Time.time + UnityEngine.Random.Range(minAnimInterval, maxAnimInterval);
        }
    }

    public void BtnOpenCurrentLevel()
    {
        PanelManager.Instance.SwitchToScreen(PanelID.GameSelect, PanelID.HUD);
        DWTD4.Game.Inst.StartQuickPlay(quickPlaySeasonIndex, quickPlaySketchbookIndex, quickPlayLevelIndex);
        AudioController.Play("UI_LevelStart");
    }

    public static void SetQuickPlay()
    {
        quickPlaySeasonIndex = DWTD4.Game.CurrentSeasonIndex;
        quickPlaySketchbookIndex = DWTD4.Game.Inst.CurrentSketchbookIndex;
        quickPlayLevelIndex = DWTD4.Game.Inst.CurrentLevelIndex;
    }

    /// <summary>
    /// Rolls over from level to sketchbook to season, resetting the lower indices. At the last
    /// level of the last season it stays put. Bounds are read from the game's current sketchbook
    /// and season.
    /// </summary>
    public static void IncrementQuickPlay()
    {
        if (quickPlayLevelIndex < DWTD4.Game.Inst.CurrentSketchbook.levelPaths.Count - 1)
        {
            quickPlayLevelIndex++;
        }
        else if (quickPlaySketchbookIndex < DWTD4.Game.Inst.CurrentSeason.sketchbookDefinitions.Count - 1)
        {
            quickPlayLevelIndex = 0;
            quickPlaySketchbookIndex++;
        }
        else if (quickPlaySeasonIndex < DWTD4.Game.Inst.seasonDefinitions.Length - 1)
        {
            quickPlayLevelIndex = 0;
            quickPlaySketchbookIndex = 0;
            quickPlaySeasonIndex++;
        }
    }

    /// <summary>
    /// Shows or hides every menu animator's object together with mainAnim.
    /// </summary>
    public void ToggleAnims(bool on)
    {
        for (int i = 0; i < anims.Length; i++)
        {
            anims[i].gameObject.SetActive(on);
        }
        mainAnim.gameObject.SetActive(on);
    }
}
