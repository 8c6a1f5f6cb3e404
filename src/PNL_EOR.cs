/*
 * Drives the end-of-round panel. PrepareEor fills the colours, the level label, the star and coin
 * counts and the jackpot progress from the current game state, and SpawnWinAnim plays the
 * character's win animation. StartEor then runs a coroutine that reveals stars, flies coins to the
 * currency counter and shows the jackpot bar, in that order. A click during the reveal either
 * jumps the panel animation forward or sets skipStars, which drops the remaining waits.
 * Rewarded-ad buttons add a star or extra coins only once the phase reaches Finished. Each Btn
 * handler first lets a pending rate-me popup take priority.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClockStone;
using DWTD4.UI;

public class PNL_EOR : MonoBehaviour
{
    public UILocLabelText levelNumtext;
    public Image[] eorBgImages;
    public Image eorTitleImage;
    public Image characterImage;
    public Image characterScratchieImage;
    public Transform animHolder;
    public GameObject animPlaceHolder;
    public GameObject[] spineChars;
    public GameObject[] pencilsNotificationObjects;

    public GameObject scratchieDisplay,
    scratchieDisplayAllChars,
    scratchieDisplayBotch;

    [Header("Stars")]
    public GameObject[] bonusStarButtons;
    public Animator[] starFillAnims;
    public float starShowDelay,
    starShowInterval;

    [Header("Coins")]
    public GameObject coinBoostButton;
    public GameObject doubleCoinsButton;
    public Text coinsEarnedText;
    public int flyoutPerCoins = 10,
    maxFlyoutCoins = 60;
    public float flyoutFlyDuration = 0.333f,
    flyoutInterval = 0.1f,
    flyoutMinStrayX = 2f,
    flyoutMaxStrayX = 5f;
    public PooledObject flyoutPrefab;
    public RectTransform flyoutOrigin;

    [Header("Jackpot")]
    public GameObject mainJackpotObject;
    public Animator jackpotButtonAnim;
    public Slider jackpotSlider;
    public GameObject starDisplay;
    public Text starDisplayText,
    starsCollectedDisplayText;
    public float jackpotCharReenableDelay = 0.15f;
    public GameObject[] jackpotFx;
    public Image jackpotBg;

    private PooledObject currentWinAnim;
    /// <summary>
    /// Starts as Finished, so clicks before PrepareEor do nothing in Update, and reward callbacks
    /// waiting on Finished would run at once.
    /// </summary>
    private EorPhase eorPhase = EorPhase.Finished;
    private List<PooledObject> coinInstances = new List<PooledObject>();
    /// <summary>
    /// currentStars is the star count awarded this round. targetCoins is the total that ShowCoins
    /// writes to TotalCoins when it ends.
    /// </summary>
    int currentStars,
    targetCoins;
    /// <summary>
    /// Set by a click during Rating or by BtnNextLevel/BtnRetry. It removes the waits in ShowStars
    /// and ShowCoins and makes flyouts instant unless coins are being multiplied.
    /// </summary>
    private bool skipStars;
    Animator panelAnim;

    public static PNL_EOR Inst
    {
        get; private set;
    }
    public static bool Active
    {
        get; private set;
    }

    /// <summary>
    /// Stored in PlayerPrefs so jackpot progress outlives the session. Every writer in this class
    /// clamps it to RemoteSync.JackpotStarsRequired.
    /// </summary>
    public int JackpotStars
    {
        get { return PlayerPrefs.GetInt("JackpotStars", 0); }
        set { PlayerPrefs.SetInt("JackpotStars", value); }
    }
    /// <summary>
    /// Static so other code can read this round's coins. BtnJackpot uses it to refuse the jackpot
    /// when nothing was earned.
    /// </summary>
    public static int CoinsEarned
    {
        get; private set;
    }
    private enum EorPhase
    {
        Animations,
        Rating,
        Finished,
    }

    void Awake()
    {
        // Single-instance access point; a second panel would overwrite it.
        Inst = this;
        panelAnim = GetComponent<Animator>();
    }

    void OnEnable()
    {
        ShowPencilNotification(DWTD4.Game.Inst.GetSketchbookUnlockShown(0, 1) && !Pencil.AtLeastOneBought);
    }

    void Update()
    {
        //スキップ処理
        if (Input.GetMouseButtonDown(0))
        {
            // In Animations, a click jumps the "On" clip to normalized time 0.787. In Rating, it
            // sets skipStars and recycles coins in flight unless a doubling is running; ShowCoins
            // still ends by writing targetCoins.
            switch (eorPhase)
            {
                case EorPhase.Animations:
                    panelAnim.Play("On", 0, 0.787f);
                    break;

                case EorPhase.Rating:
                    skipStars = true;
                    if (!coinsMultiplied)
                    {
                        ClearCoins();
                    }
                    break;
            }
        }

        // Keeps the double-coins button hidden every frame, calling SetActive only when its state
        // differs.
        bool showDouble = false;
        if (doubleCoinsButton.activeSelf != showDouble)
        {
            doubleCoinsButton.SetActive(showDouble);
        }
    }



    /// <summary>
    /// Must run before StartEor. It sets the phase to Animations, clears the per-round flags and
    /// derives targetCoins and the jackpot stars. With reset false, starsShown is kept, so stars
    /// already counted are not added to the jackpot again. Example: TotalCoins 500, _coins 40 and
    /// coinsShown 0 give targetCoins 540.
    /// </summary>
    public void PrepareEor(int _stars, int _coins, bool reset = true)
    {
        Active = true;
        if (reset)
        {
            coinsShown = starsShown = 0;
        }
        eorPhase = EorPhase.Animations;
        skipStars = false;
        coinsMultiplied = false;
        popupShownThisRound = false;

        foreach (Image bg in eorBgImages)
        {
            bg.color = DWTD4.Game.Inst.CurrentLevelSegment.CharacterArt.eorBgColor;
        }
        eorTitleImage.color = DWTD4.Game.Inst.CurrentLevelSegment.CharacterArt.eorTitleColor;

        if (DWTD4.Game.IsInDailyChallenge)
        {
            // The daily challenge uses a different localization line with no level substitution.
            // Otherwise the shown number is the sketchbook start plus the index plus one: start 20
            // and index 4 give "25".
            levelNumtext.SetCSVLineNo(192);
        }
        else
        {
            levelNumtext.SetCSVLineNo(136);
            levelNumtext.SetSubstituteStrings(new string[1] { (DWTD4.Game.Inst.CurrentSketchbookStartLevel + DWTD4.Game.Inst.CurrentLevelIndex + 1).ToString() });
        }
        characterImage.sprite = DWTD4.Game.Inst.CurrentLevelSegment.CharacterArt.eorSprite;
        characterScratchieImage.sprite = DWTD4.Game.Inst.CurrentLevelSegment.CharacterArt.eorScratchieSprite;
        scratchieDisplay.SetActive(DWTD4.Game.ScratchieTicketCollected);
        scratchieDisplayAllChars.SetActive(DWTD4.Game.Inst.CurrentLevelSegment.environment != DWTD4.Environment.Outdoor);
        scratchieDisplayBotch.SetActive(DWTD4.Game.Inst.CurrentLevelSegment.environment == DWTD4.Environment.Outdoor);
        jackpotBg.color = DWTD4.Game.Inst.CurrentLevelSegment.CharacterArt.eorJackpotColor;

        // Hides the bonus star buttons from index 1 up; ShowStars re-enables only the one at
        // currentStars. Index 0 is left as it is.
        for (int i = 1; i < bonusStarButtons.Length; i++)
        {
            bonusStarButtons[i].SetActive(false);
        }

        currentStars = _stars;
        coinBoostButton.SetActive(DWTD4.Game.EorProgress == 8);
        coinsEarnedText.transform.parent.gameObject.SetActive(_coins > 0);
        coinsEarnedText.text = "+" + _coins;
        CoinsEarned = _coins;
        targetCoins = DWTD4.Game.TotalCoins + (CoinsEarned - coinsShown);

        coinInstances.Clear();

        mainJackpotObject.SetActive(DWTD4.Game.EorProgress == 4);
        // The slider and the "x/y" text show the stored count from before this round's stars are
        // added further down.
        jackpotSlider.value = (float)JackpotStars / (float)RemoteSync.JackpotStarsRequired;
        starDisplay.SetActive(false);
        starDisplayText.text = "+" + (currentStars - starsShown);
        starsCollectedDisplayText.text = string.Format("{0}/{1}", JackpotStars, RemoteSync.JackpotStarsRequired);

        // Measured before this round's stars are added, so the button and effects appear only if
        // the jackpot was already full on entry.
        jackpotFull = JackpotStars == RemoteSync.JackpotStarsRequired;
        jackpotButtonAnim.gameObject.SetActive(jackpotFull);

        for (int i = 0; i < jackpotFx.Length; i++)
        {
            jackpotFx[i].SetActive(jackpotFull);
        }
        // Adds only the stars not yet counted and clamps. Example: stored 8, required 10,
        // currentStars 3 and starsShown 0 give 10, not 11.
        JackpotStars = Mathf.Min(JackpotStars + (currentStars - starsShown), RemoteSync.JackpotStarsRequired);

        jackpotOverrideDoubleCoins = JackpotStars == RemoteSync.JackpotStarsRequired;


        // Same level-number formula as the label, reused for the analytics event name together
        // with the one-based season.
        int level = DWTD4.Game.Inst.CurrentSketchbookStartLevel + DWTD4.Game.Inst.CurrentLevelIndex + 1;
        EventPush.PushEvent(string.Format("Succeed_Lv{0}_{1}", DWTD4.Game.CurrentSeasonIndex + 1, level));
        Debug.LogError(string.Format("成功_Lv{0}_{1}", DWTD4.Game.CurrentSeasonIndex + 1, level));


        // An interstitial is considered only past level 11 and when the game's ad-time flag is
        // set. The close callback resumes audio and resets the game's ad timer and flag.
        if (level > 11)
        {
            if (DWTD4.Game.Inst.m_IsShowInAdTime)
            {
                Debug.LogError("显示插屏");

                AppicHub.ShowInterstitial("YOUR_INTERSTITIAL_PLACEMENT_ID", () =>
                {
                    AudioController.UnpauseAll(0);
                    DWTD4.Game.Inst.m_ShowInAdTime = 0;
                    DWTD4.Game.Inst.m_IsShowInAdTime = false;
                });
            }
        }
    }

    /// <summary>
    /// Plays the character's pooled win animation and sound under animHolder, or shows the
    /// placeholder when the art has none. StartEor undoes either.
    /// </summary>
    public void SpawnWinAnim()
    {
        if (DWTD4.Game.Inst.CurrentLevelSegment.CharacterArt.winAnim)
        {
            currentWinAnim = Pooling.Spawn(DWTD4.Game.Inst.CurrentLevelSegment.CharacterArt.winAnim.gameObject, animHolder);
            AudioController.Play(DWTD4.Game.Inst.CurrentLevelSegment.CharacterArt.winAudioId);
        }
        else
        {
            animPlaceHolder.SetActive(true);
        }
    }

    public void StartEor()
    {
        // Recycles the win animation only if the pool still marks it in use, so an already
        // returned instance is not recycled twice.
        if (currentWinAnim && currentWinAnim.InUse)
        {
            Pooling.Recycle(currentWinAnim);
        }
        animPlaceHolder.SetActive(false);
        StartCoroutine(EorCoroutine());
        AudioController.Stop("UI_EOR_Cheering");
        PanelManager.Instance.EnableScreen(PanelID.Nav);
    }

    /// <summary>
    /// Order matters: stars, then coins, then the jackpot bar, which appears only when
    /// mainJackpotObject was enabled in PrepareEor. After a skip, earned stars snap to Idle frame
    /// 0. Setting Finished releases any DoubleCoins or AddLastStar callbacks that are waiting, and
    /// the rate-me popup is checked last.
    /// </summary>
    IEnumerator EorCoroutine()
    {

        eorPhase = EorPhase.Rating;


        yield return StartCoroutine(ShowStars());
        yield return StartCoroutine(ShowCoins(CoinsEarned - coinsShown));
        if (mainJackpotObject.activeSelf)
        {
            yield return StartCoroutine(ShowJackpotBar());
        }

        if (skipStars)
        {
            for (int i = 0; i < starFillAnims.Length; i++)
            {
                if (i < currentStars)
                {
                    starFillAnims[i].Play("Idle", 0, 0);
                }
            }
        }

        eorPhase = EorPhase.Finished;

        CheckPopups();
    }

    IEnumerator ShowStars()
    {

        // Hides every star slot from starsShown up, so stars revealed by an earlier call stay
        // visible.
        for (int i = starsShown; i < starFillAnims.Length; i++)
        {
            starFillAnims[i].gameObject.SetActive(false);
        }
        if (!skipStars)
        {
            yield return new WaitForSeconds(starShowDelay);
        }
        // Reveals slots below currentStars, counting each into starsShown. The first unearned slot
        // shows its bonus button instead. Example: currentStars 2 with three slots shows stars 0
        // and 1 and activates bonusStarButtons[2]. skipStars is rechecked at every step, so a
        // mid-reveal click drops the remaining waits.
        for (int i = starsShown; i < starFillAnims.Length; i++)
        {
            bool show = i < currentStars;
            starFillAnims[i].gameObject.SetActive(show);
            if (show)
            {

                starsShown++;
                AudioController.Play("UI_EOR_Stars_Seq_0" + (i + 1));
                if (!skipStars)
                {
                    yield return new WaitForSeconds(starShowInterval);
                }
            }
            else if (i == currentStars)
            {
                bonusStarButtons[i].SetActive(true);

            }
        }
    }

    IEnumerator ShowCoins(int coins)
    {


        // Flyout count is coins / flyoutPerCoins, capped at maxFlyoutCoins, and each flyout
        // carries coins / flyouts. Example: 45 coins at 10 per flyout gives 4 flyouts of 11. Below
        // flyoutPerCoins the loop never runs, so the division is never reached.
        int flyouts = Mathf.Min(coins / flyoutPerCoins, maxFlyoutCoins);
        for (int i = 0; i < flyouts; i++)
        {
            CoinFlyout(coins / flyouts);
            if (!skipStars || coinsMultiplied)
            {
                yield return new WaitForSeconds(flyoutInterval);
            }
        }
        if (!skipStars || coinsMultiplied)
        {
            yield return new WaitForSeconds(flyoutFlyDuration);
        }

        // This final assignment makes the total land on targetCoins even though integer division
        // drops a remainder (44 of 45 above).
        DWTD4.Game.TotalCoins = targetCoins;
    }

    /// <summary>
    /// Plays the jackpot cue, turns on the button animation and effects, then yields one frame.
    /// </summary>
    IEnumerator ShowJackpotBar()
    {

        AudioController.Play("UI_Jackpot_Available");
        jackpotButtonAnim.EnableGameObjectAndPlay("On", this);
        for (int i = 0; i < jackpotFx.Length; i++)
        {
            jackpotFx[i].SetActive(true);
        }
        yield return null;
    }

    /// <summary>
    /// Returns true only when it has just opened the rate-me popup, so callers abort their own
    /// action. It fires at most once per round, never when a scratchie ticket was collected, and
    /// not once PNL_Popups.RateMeShown is set.
    /// </summary>
    bool CheckPopups()
    {
        if (!popupShownThisRound && !DWTD4.Game.ScratchieTicketCollected)
        {
            if (DWTD4.Game.Inst.OverallLevelIndex >= RemoteSync.RateMeLevel && !PNL_Popups.RateMeShown)
            {
                PanelManager.Instance.popupController.popupPanel.ShowRateMe();
                PNL_Popups.RateMeShown = true;
                popupShownThisRound = true;
                return true;
            }
        }
        return false;
    }
    bool popupShownThisRound;

    /// <summary>
    /// Empties the stored jackpot and resets its slider, text, button and effects to the empty
    /// state.
    /// </summary>
    public void ResetJackpot()
    {
        JackpotStars = 0;
        jackpotSlider.value = 0;
        starsCollectedDisplayText.text = string.Format("0/{0}", RemoteSync.JackpotStarsRequired);
        jackpotButtonAnim.gameObject.SetActive(false);
        for (int i = 0; i < jackpotFx.Length; i++)
        {
            jackpotFx[i].SetActive(false);
        }
    }

    /// <summary>
    /// Moves a pooled coin along a quadratic Bezier: nested Lerps from the origin through a point
    /// shifted right by a random stray to the coin icon. The icon's position is read every tick, so
    /// a moving icon is followed. Duration is 0 when skipping without a doubling. On completion the
    /// coin's value is added to TotalCoins, a sound plays and the coin is recycled.
    /// </summary>
    public void CoinFlyout(int value)
    {
        Vector3 origin = flyoutOrigin.position;
        Vector3 strayedOrigin = origin.AddX(Random.Range(flyoutMinStrayX, flyoutMaxStrayX));
        PooledObject coin = Pooling.Spawn(flyoutPrefab.gameObject, PNL_Currency.Inst.flyoutContainer, origin);
        coinInstances.Add(coin);

        coin.StartCoroutine(EdUtils.TimerLoop(skipStars && !coinsMultiplied ? 0 : flyoutFlyDuration, (t) =>
        {
            coin.transform.position = Vector3.Lerp(Vector3.Lerp(origin, strayedOrigin, t), Vector3.Lerp(strayedOrigin, PNL_Currency.Inst.coinIcon.position, t), t);
        }, () =>
        {
            DWTD4.Game.TotalCoins += value;
            AudioController.Play("UI_Coin_CountUp");
            Pooling.Recycle(coin);
        }));

    }

    /// <summary>
    /// Opens a rewarded ad and runs DoubleCoins if it succeeds.
    /// </summary>
    public void BtnDoubleCoins()
    {
        if (CheckPopups())
        {
            return;
        }
        AdManager.ShowRewardedAd("DoubleCoins", DoubleCoins);
    }

    /// <summary>
    /// Clears skipStars so the new flyouts animate. It waits for Finished so the second ShowCoins
    /// cannot interleave with the first one's final targetCoins write, then grants CoinsEarned
    /// again.
    /// </summary>
    void DoubleCoins()
    {
        skipStars = false;
        StartCoroutine(EdUtils.WaitForCondition(() => eorPhase == EorPhase.Finished, () =>
        {
            AddExtraCoins(CoinsEarned);
            AnalyticsManager.SendGameAnalyticEvent("CoinsDoubled");
        }));
    }

    /// <summary>
    /// The label shows the combined amount, and targetCoins is rebased on the current total.
    /// Setting coinsMultiplied stops later clicks from clearing these coins or shortening their
    /// waits.
    /// </summary>
    public void AddExtraCoins(int _coins)
    {
        coinsEarnedText.text = "+" + (CoinsEarned + _coins);
        targetCoins = DWTD4.Game.TotalCoins + _coins;
        StartCoroutine(ShowCoins(_coins));
        coinsMultiplied = true;

    }

    public void Btn3Stars()
    {
        if (CheckPopups())
        {
            return;
        }
        // The reward callback resumes paused audio before granting the star.
        AppicHub.ShowRewardVideo(() => {
            AudioController.UnpauseAll(0);
            AddLastStar();
        } );
    }

    /// <summary>
    /// Waits until Finished, then fills the next star slot, saves the new rating and adds one
    /// jackpot star, clamped. Only the bonus button matching the new count stays on: 2 becomes 3,
    /// and only bonusStarButtons[3] is shown if it exists.
    /// </summary>
    void AddLastStar()
    {
        skipStars = false;
        StartCoroutine(EdUtils.WaitForCondition(() => eorPhase == EorPhase.Finished, () =>
        {
            starFillAnims[currentStars].gameObject.SetActive(true);
            currentStars++;
            DWTD4.Game.Inst.SetStarRating(currentStars);
            JackpotStars = Mathf.Min(JackpotStars + 1, RemoteSync.JackpotStarsRequired);
            jackpotOverrideDoubleCoins = JackpotStars == RemoteSync.JackpotStarsRequired;
            starDisplayText.text = "+1";
            starDisplay.SetActive(false);
            StartCoroutine(ShowJackpotBar());
            for (int i = 1; i < bonusStarButtons.Length; i++)
            {
                bonusStarButtons[i].SetActive(currentStars == i);
            }
            AnalyticsManager.SendGameAnalyticEvent("BonusStar");
        } ));
    }

    bool coinsMultiplied,
    jackpotOverrideDoubleCoins,
    jackpotFull;

    Vector3 jackpotTokenInitPos;

    /// <summary>
    /// starsShown counts stars already revealed and counted into the jackpot; it survives
    /// PrepareEor when reset is false.
    /// </summary>
    int starsShown,
    coinsShown;

    //Advertisements
    private bool adAvailable = false;

    /// <summary>
    /// Recycles coins still flying and restores the boulder SFX volume, but only while an
    /// AudioController instance exists.
    /// </summary>
    void OnDisable()
    {
        ClearCoins();
        if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
        {
            AudioController.SetCategoryVolume("SFX_BoulderAudio", 1);
        }
    }

    void ClearCoins()
    {
        for (int i = 0; i < coinInstances.Count; i++)
        {
            if (coinInstances[i] && coinInstances[i].InUse)
            {
                Pooling.Recycle(coinInstances[i]);
            }
        }
    }

    public void BtnNextLevel()
    {
        if (CheckPopups())
        {
            return;
        }

        Active = false;
        skipStars = true;

        // With a scratchie ticket, play moves to the scratchie screen, removes the level without
        // the star display and hides the player. Otherwise the HUD returns and the segment
        // transitions forward.
        if (DWTD4.Game.ScratchieTicketCollected)
        {
            MainCam.Inst.ResetBackGround();
            PanelManager.Instance.SwitchToScreen(PanelID.EOR, PanelID.Scratchie);
            PanelManager.Instance.DisableScreen(PanelID.Nav);
            RemoveCurrentLevel(false);
            DWTD4.Game.PlayerInstance.gameObject.SetActive(false);
            PNL_Scratchie.Inst.Init();
        }
        else
        {
            PanelManager.Instance.SwitchToScreen(PanelID.EOR, PanelID.HUD);
            DWTD4.Game.Inst.SegmentTransition(true, false, true);
        }
    }

    public void BtnRetry()
    {
        if (CheckPopups())
        {
            return;
        }

        Active = false;
        PanelManager.Instance.SwitchToScreen(PanelID.EOR, PanelID.HUD);
        skipStars = true;
        DWTD4.Game.Inst.SegmentTransition(false, false, true);

    }

    /// <summary>
    /// Outside daily challenges the quick-play pointer advances; inside one, the previous normal
    /// level index is restored. IsInDailyChallenge is read to pick the destination before it is
    /// cleared.
    /// </summary>
    public void BtnBack()
    {
        if (CheckPopups())
        {
            return;
        }

        Active = false;
        if (!DWTD4.Game.IsInDailyChallenge)
        {

            PNL_GameSelect.IncrementQuickPlay();
        }
        else
        {
            DWTD4.Game.Inst.CurrentLevelIndex = DWTD4.Game.PrevNormalLevel;
        }
        PanelManager.Instance.SwitchToScreen(PanelID.EOR, DWTD4.Game.IsInDailyChallenge ? PanelID.DailyChallenges : PanelID.SeasonSelect);
        DWTD4.Game.IsInDailyChallenge = false;
        RemoveCurrentLevel(true);
    }

    public void BtnHome()
    {
        if (CheckPopups())
        {
            return;
        }

        if (!DWTD4.Game.IsInDailyChallenge)
        {
            PNL_GameSelect.IncrementQuickPlay();
        }
        Active = false;
        PanelManager.Instance.SwitchToScreen(PanelID.EOR, PanelID.GameSelect);
        RemoveCurrentLevel(true);

    }

    /// <summary>
    /// Opens an overlay and hides the panel's animated characters; the store button below does the
    /// same.
    /// </summary>
    public void BtnPencils()
    {
        if (CheckPopups())
        {
            return;
        }

        PanelManager.Instance.EnableScreen(PanelID.PencilSelect);
        ToggleAnims(false);
    }

    public void BtnStore()
    {
        if (CheckPopups())
        {
            return;
        }

        PanelManager.Instance.EnableScreen(PanelID.Store);
        ToggleAnims(false);
    }

    /// <summary>
    /// Does nothing if the jackpot screen is already open. With zero coins earned, it queues the
    /// NoCoins popup instead.
    /// </summary>
    public void BtnJackpot()
    {
        if (CheckPopups() || PanelManager.Instance.IsScreenEnabled(PanelID.Jackpot))
        {
            return;
        }

        if (CoinsEarned == 0)
        {
            PanelManager.Instance.popupController.PopupOrQueue(PopupWindowContainer.PopupIDs.NoCoins);
        }
        else
        {
            PanelManager.Instance.EnableScreen(PanelID.Jackpot);
            ToggleAnims(false);
        }
    }

    /// <summary>
    /// Also gated by CheckPopups. showStars sets whether the currency panel's star display remains
    /// visible.
    /// </summary>
    public void RemoveCurrentLevel(bool showStars)
    {
        if (CheckPopups())
        {
            return;
        }

        DWTD4.Game.Inst.RemoveCurrentLevel();
        PNL_Currency.Inst.starDisplay.SetActive(showStars);
    }

    /// <summary>
    /// Off hides every character. On shows all of them except an entry equal to coinBoostButton,
    /// which appears only when EorProgress is 8.
    /// </summary>
    public void ToggleAnims(bool on)
    {
        for (int i = 0; i < spineChars.Length; i++)
        {
            spineChars[i].SetActive(on && (coinBoostButton != spineChars[i] || DWTD4.Game.EorProgress == 8));
        }
    }

    public void ShowPencilNotification(bool notify)
    {
    }
}
