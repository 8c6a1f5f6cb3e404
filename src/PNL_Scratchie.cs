/*
 * Runs one timed scratch-card round and its payout. Init snapshots the player's coin and hint
 * totals, spawns a random card and lays out weighted rewards. Update counts the timer down and
 * completes the mask at zero. CompleteCr adds revealed rewards to the snapshot, flies them to the
 * currency bar and offers an ad. BtnWatchAd can double the rewards or unlock the rest.
 * BtnNextLevel then writes the snapshot back as the real totals, so rewards are counted exactly
 * once, however many flyouts finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DWTD4;

public class PNL_Scratchie : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other objects can reach this panel only after it has awakened.
    /// </summary>
    public static PNL_Scratchie Inst { get; private set; }
    /// <summary>
    /// Null between rounds. Update, BtnNextLevel and the countdown all treat null as "no round
    /// running".
    /// </summary>
    public static ScratchieDefinition CurrentScratchie { get; private set; }
    public ScratchieDefinition[] scratchieDefinitions;
    public RewardDefinition[] rewardDefinitions;
    public ScratchieMask mask;
    public Transform scratchieHolder;
    public GameObject revealPfx;
    public Text rewardsFoundText;
    public Text timerText;
    public GameObject timerObject;
    public Transform timerDial;
    public float timerDialSpeed = 1;

    [Header("Reward Display")]
    public UI_ScratchieReward scratchieRewardPrefab;
    /// <summary>
    /// Markers spawned by SpawnMarker for the current round, in spawn order. CompleteCr and
    /// BtnWatchAd rely on Last() being the marker just added.
    /// </summary>
    private List<UI_ScratchieReward> rewardInstances = new List<UI_ScratchieReward>();
    public PooledObject[] flyoutPrefabs;
    /// <summary>
    /// Live flyouts. Each removes itself when it lands, and BtnWatchAd waits on this list being
    /// empty.
    /// </summary>
    private List<PooledObject> flyoutInstances = new List<PooledObject>(100);
    public Transform rewardDisplayParent;
    public GameObject watchAdsButton;
    public float watchAdsCountdownTime;
    public GameObject watchAdsUnlockAll;
    public GameObject watchAdsDouble;

    /// <summary>
    /// Static, so it can be set from outside the panel. Update counts down only while it is true,
    /// and Init resets it to false.
    /// </summary>
    public static bool timerRunning;

    private Camera uiCam;

    private float timeLeft;

    private UI_ScratchieReward collectedRewardInstance;

    /// <summary>
    /// targetCoins and targetHints are the totals to apply when the round ends. totalCoinsWon and
    /// totalHintsWon record only what this round added, for the finish analytics event.
    /// </summary>
    private int targetCoins, totalCoinsWon;
    private int targetHints, totalHintsWon;

    // Start parameters
    public int timeLimit = 10;
    public int numObjectsToSpawn = 4;
    public float spriteRevealPixelThreshold = 0.1f;
    public float textureSizeMultiplier = .5f;
    public float spriteAlphaThreshold = .25f;
    public int scratchRadius = 20;
    public float minVertDistance = 5;
    public float watchAdsDelay = 1;
    
    /// <summary>
    /// Coins are shown as one flyout per this many coins. For example, 50 coins gives 5 flyouts,
    /// each adding 10 when it lands.
    /// </summary>
    public int flyoutPerCoins = 10;
    public float flyoutFlyDuration = 0.333f;
    /// <summary>
    /// Indexed by (int)RewardType, so entry 0 is the gap between coin flyouts and entry 1 the gap
    /// between hint flyouts.
    /// </summary>
    public float[] flyoutIntervals = new float[] {0.1f, 0.3f};
    public float flyoutMinStrayY = 1, flyoutMaxStrayY = 2;
    private int scratchieIndex;
    private int layoutIndex;

    void Awake()
    {
        Inst = this;
    }

    void OnEnable()
    {
        // The hint counter is hidden while unlimited hints are owned, and OnDisable always hides
        // it again.
        PNL_Currency.Inst.hintDisplay.SetActive(!Store.UnlimitedHintsBought);
    }

    void OnDisable()
    {
        PNL_Currency.Inst.hintDisplay.SetActive(false);
    }

    void Start()
    {
        // Cached for later use. It is the first camera found under the PanelManager.
        uiCam = PanelManager.Instance.GetComponentInChildren<Camera>();
    }

    /// <summary>
    /// Must run before a round starts. BtnNextLevel does nothing unless Init has set
    /// CurrentScratchie.
    /// </summary>
    public void Init()
    {
        // Started from the sketchbook, we need to manually store coin/hint values
        targetCoins = Game.TotalCoins;
        // The snapshot is taken before any flyout changes Game.TotalCoins or Game.HintsAvailable.
        // BtnNextLevel restores from it plus AddRewardToTotal's additions.
        targetHints = Game.HintsAvailable;
        totalCoinsWon = 0;
        totalHintsWon = 0;

        // Don't actually add coins when collecting ticket
        Game.ScratchieTicketCollected = false;

        PNL_HUD.Inst.scratchieDisplay.SetActive(false);
        watchAdsButton.SetActive(false);
        ViewportBars.Inst.UpdateBarColors(Color.clear);

        // Assign scratchie
        scratchieIndex = scratchieDefinitions.GetRandomIndex();
        CurrentScratchie = (ScratchieDefinition)Pooling.Spawn(scratchieDefinitions[scratchieIndex].gameObject, scratchieHolder);
        mask.Init(CurrentScratchie.scratchImage);

        // When unlimited hints are owned, the weighted shuffle gets a predicate that is false for
        // hint rewards.
        var sortedRewardList = Store.UnlimitedHintsBought 
            ? rewardDefinitions.WeightedShuffled(r => r.type != RewardType.Hints) 
            : rewardDefinitions.WeightedShuffled();

        // Init it
        layoutIndex = CurrentScratchie.Init(numObjectsToSpawn, sortedRewardList);

        AnalyticsManager.SendGameAnalyticEvent($"ScratchieStart:{scratchieIndex}:{layoutIndex}");

        // Set timer
        timeLeft = timeLimit;
        // Shows the whole limit, for example "10". During the countdown Update shows the integer
        // part plus one.
        timerText.text = ((int)timeLeft).ToString();
        timerRunning = false;

        AudioController.Play("Music_Splash_Lp");
        timerObject.SetActive(false);
    }

    public void BtnNextLevel()
    {
        // Guards against a second call in the same round, such as the countdown finishing after
        // the ad path has already advanced.
        if (!CurrentScratchie) return;

        // Stops the ad countdown and any pending flyout spawns, so none of them can act on a card
        // that is being recycled.
        StopAllCoroutines();

        if (collectedRewardInstance && collectedRewardInstance.InUse)
            Pooling.Recycle(collectedRewardInstance);

        collectedRewardInstance = null;


        for (int i = 0; i < rewardInstances.Count; i++)
        {
            if (rewardInstances[i] && rewardInstances[i].InUse)
                Pooling.Recycle(rewardInstances[i]);
        }
        rewardInstances.Clear();

        for (int i = 0; i < flyoutInstances.Count; i++)
        {
            if (flyoutInstances[i] && flyoutInstances[i].InUse)
                Pooling.Recycle(flyoutInstances[i]);
        }
        flyoutInstances.Clear();

        PanelManager.Instance.SwitchToScreen(PanelID.Scratchie, PanelID.HUD);
        // Reads CurrentScratchie, so it has to come before the card is recycled below.
        rewardsFoundText.text = $"0/{CurrentScratchie.CurrentSpawners.Count}";

        Game.Inst.SegmentTransition(true, false, true);

        timerObject.SetActive(false);

        // Sent before recycling, while NumRevealed still reflects this round.
        AnalyticsManager.SendGameAnalyticEvent(
            $"ScratchieFinish:{scratchieIndex}:{layoutIndex}:{CurrentScratchie.NumRevealed}:{totalCoinsWon}:{totalHintsWon}");

        // Overwrites whatever the flyouts added with the exact totals. For example, 55 coins gives
        // 5 flyouts adding 50, and this line makes up the last 5.
        Game.TotalCoins = targetCoins;
        Game.HintsAvailable = targetHints;

        Pooling.Recycle(CurrentScratchie);
        CurrentScratchie = null;
    }

    void Update()
    {
        if (!CurrentScratchie) return;

        rewardsFoundText.text = $"{CurrentScratchie.NumRevealed}/{CurrentScratchie.CurrentSpawners.Count}";

        // Once the mask is completed, whether by scratching or by the timeout below, the timer
        // freezes.
        if (!timerRunning || CurrentScratchie && mask.Completed) return;

        if (!timerObject.activeSelf)
            timerObject.SetActive(true);

        timeLeft -= Time.deltaTime;
        // Rounds up for display: 9.4 seconds shows 10, and 0.2 shows 1.
        timerText.text = ((int)timeLeft + 1).ToString();
        timerDial.rotation = Quaternion.Euler(0, 0, timerDial.rotation.eulerAngles.z - timerDialSpeed * Time.deltaTime);

        if (timeLeft <= 0)
        {
            timerText.text = "0";
            // The mask's completion is what stops further countdown through the check above.
            mask.Complete();
        }
    }

    /// <summary>
    /// Started when the card is finished. Every revealed reward is credited to the target totals
    /// first, then each revealed reward is shown and flown out one after another.
    /// </summary>
    public IEnumerator CompleteCr()
    {
        timerObject.SetActive(false);
        AudioController.Stop("UI_EOR_Cheering");

        for (int i = 0; i < CurrentScratchie.CurrentSpawners.Count; i++)
        {
            if (CurrentScratchie.CurrentSpawners[i].SpawnInstance.IsRevealed)
                AddRewardToTotal(CurrentScratchie.CurrentSpawners[i].SpawnInstance.Reward);
        }

        for (int i = 0; i < CurrentScratchie.CurrentSpawners.Count; i++)
        {
            if (CurrentScratchie.CurrentSpawners[i].SpawnInstance.IsRevealed)
            {
                SpawnMarker(CurrentScratchie.CurrentSpawners[i]);
                // Waits for every flyout of this reward to launch, then for one flight duration,
                // before hiding the marker.
                yield return StartCoroutine(DoFlyouts(rewardInstances.Last().Spawner.SpawnInstance.Reward, rewardInstances.Last().typeObjects[0].transform));
                yield return new WaitForSeconds(flyoutFlyDuration);
                rewardInstances.Last().gameObject.SetActive(false);
            }
        }

        // Reveal unrevealed ones
        for (int i = 0; i < CurrentScratchie.CurrentSpawners.Count; i++)
        {
            // Unrevealed rewards keep their markers, spawned as not revealed. Because they stay
            // active, BtnWatchAd can later tell them apart from the hidden revealed ones.
            if (!CurrentScratchie.CurrentSpawners[i].SpawnInstance.IsRevealed)
                SpawnMarker(CurrentScratchie.CurrentSpawners[i]);
        }

        // Start ad wait

        yield return new WaitForSeconds(watchAdsDelay);

        watchAdsButton.SetActive(true);
        // The unlock-all offer applies while something is still hidden. Otherwise the ad offer is
        // to double.
        watchAdsUnlockAll.SetActive(!CurrentScratchie.AllRevealed);
        watchAdsDouble.SetActive(CurrentScratchie.AllRevealed);

        timerObject.SetActive(true);
        
        StartCoroutine(EdUtils.TimerLoop(watchAdsCountdownTime,
            (t) =>
            {
                // t runs from 0 to 1 over the countdown. With a 5-second countdown and t = 0.5,
                // (int)2.5 + 1 shows 3.
                timerText.text = ((int)(watchAdsCountdownTime * (1 - t)) + 1).ToString();
                timerDial.rotation = Quaternion.Euler(0, 0, timerDial.rotation.eulerAngles.z - timerDialSpeed * Time.deltaTime);
            },
            () =>
            {
                // Skipped if the panel was disabled before the countdown ended.
                if (gameObject.activeSelf) BtnNextLevel();
            }, false, true));
    }

    /// <summary>
    /// Spawns with no parent so it can be placed at the reward's world position first. Reparenting
    /// then keeps that world position.
    /// </summary>
    private void SpawnMarker(ScratchieObjectSpawner spawner)
    {
        rewardInstances.Add(Pooling.Spawn(scratchieRewardPrefab.gameObject, null) as UI_ScratchieReward);
        rewardInstances.Last().transform.position = spawner.SpawnInstance.transform.position;
        rewardInstances.Last().transform.SetParent(rewardDisplayParent);

        var rt = rewardInstances.Last().transform as RectTransform;
        var spawnRt = spawner.SpawnInstance.transform as RectTransform;

        // Moves the marker by half the reward's width and by half its height plus a fixed amount
        // upward.
        rt.anchoredPosition += new Vector2(spawnRt.rect.width / 2, spawnRt.rect.height / 2 + 140);

        rewardInstances.Last().Init(spawner, spawner.SpawnInstance.IsRevealed);
    }

    /// <summary>
    /// Coins launch quantity / flyoutPerCoins flyouts, using integer division, and hints launch one
    /// per unit. For example, 25 coins at 10 per flyout launches 2.
    /// </summary>
    private IEnumerator DoFlyouts(RewardDefinition reward, Transform origin)
    {
        int flyouts = reward.quantity;
        if (reward.type == RewardType.Coins)
            flyouts /= flyoutPerCoins;

        for (int i = 0; i < flyouts; i++)
        {
            CoinFlyout(reward, origin);
            yield return new WaitForSeconds(flyoutIntervals[(int)reward.type]);
        }
    }

    public void CoinFlyout(RewardDefinition reward, Transform origin)
    {
        if (!PNL_Currency.Inst.gameObject.activeSelf) return;


        float strayY = UnityEngine.Random.Range(flyoutMinStrayY, flyoutMaxStrayY);
        // Shifts the curve's control point toward y = 0. For example, an origin at y = 3 with a
        // stray of 1.5 bends through y = 1.5.
        var strayedOrigin = origin.position.AddY(origin.position.y > 0 ? -strayY : strayY);

        var target = reward.type == RewardType.Coins
            ? PNL_Currency.Inst.coinIcon.position
            : PNL_Currency.Inst.hintIcon.position;

        var flyout = Pooling.Spawn(flyoutPrefabs[(int)reward.type].gameObject, PNL_Currency.Inst.flyoutContainer, origin.position);
        flyoutInstances.Add(flyout);
        flyout.StartCoroutine(EdUtils.TimerLoop(flyoutFlyDuration,
           (t) =>
           {
               // Nested Lerp forms a quadratic Bezier from the origin, bent by strayedOrigin, to
               // the currency icon.
               flyout.transform.position = Vector3.Lerp(
                   Vector3.Lerp(origin.position, strayedOrigin, t),
                   Vector3.Lerp(strayedOrigin, target, t),
                   t);
           },
           () =>
           {
            // Landing bumps the live totals only for display. BtnNextLevel later replaces them
            // with the targets.
            switch (reward.type)
            {
                case RewardType.Coins:
                    Game.TotalCoins += flyoutPerCoins;
                    break;
                case RewardType.Hints:
                    Game.HintsAvailable++;
                    break;
            }

            AudioController.Play("UI_Coin_CountUp");
            Pooling.Recycle(flyout);
            flyoutInstances.Remove(flyout);
        }, false, true));
    }

    public void BtnWatchAd()
    {
        // Stops the countdown first, so it cannot call BtnNextLevel while the video plays.
        StopAllCoroutines();
        AppicHub.ShowRewardVideo(() =>
        {
            AudioController.UnpauseAll(0);
            watchAdsButton.SetActive(false);
            timerObject.SetActive(false);

            // Doubling: hidden revealed markers are shown again, and every reward is credited and
            // flown a second time.
            if (CurrentScratchie.AllRevealed)
            {
                for (int i = 0; i < rewardInstances.Count; i++)
                {
                    rewardInstances[i].gameObject.SetActive(true);
                    AddRewardToTotal(rewardInstances[i].Spawner.SpawnInstance.Reward);
                    StartCoroutine(DoFlyouts(rewardInstances[i].Spawner.SpawnInstance.Reward, rewardInstances[i].typeObjects[0].transform));
                }
            }
            else
            {
                for (int i = 0; i < rewardInstances.Count; i++)
                {
                    // Only unrevealed markers are still active here, since CompleteCr hid the
                    // revealed ones, so only those get revealed and paid.
                    if (rewardInstances[i].gameObject.activeSelf)
                    {
                        rewardInstances[i].Reveal();
                        AddRewardToTotal(rewardInstances[i].Spawner.SpawnInstance.Reward);
                        StartCoroutine(DoFlyouts(rewardInstances[i].Spawner.SpawnInstance.Reward, rewardInstances[i].typeObjects[0].transform));
                    }
                }
            }

            // The wait's condition is that every flyout has landed, with a duration of 1. Any
            // flyout still flying is recycled by BtnNextLevel, and nothing is lost because the
            // totals come from the targets.
            StartCoroutine(EdUtils.WaitForConditionForDuration(
                () => flyoutInstances.Count == 0,
                1,
                BtnNextLevel));
        }, () =>
        {
            AudioController.UnpauseAll(0);
        });
    }

    private void AddRewardToTotal(RewardDefinition rewardDefinition)
    {
        // Updates only bookkeeping. The visible totals change as flyouts land.
        switch (rewardDefinition.type)
        {
            case RewardType.Coins:
                targetCoins += rewardDefinition.quantity;
                totalCoinsWon += rewardDefinition.quantity;


                break;
            case RewardType.Hints:
                targetHints += rewardDefinition.quantity;
                totalHintsWon += rewardDefinition.quantity;
                break;
        }
    }

    [System.Serializable]
    public struct RewardDefinition : IProbabilityItem
    {
        /// <summary>
        /// Exposed as Probability for IProbabilityItem, which WeightedShuffled uses.
        /// </summary>
        public float probability;
        public RewardType type;
        public int quantity;
        public float Probability => probability;
    }

    /// <summary>
    /// The order matters: the values index flyoutPrefabs and flyoutIntervals.
    /// </summary>
    public enum RewardType { Coins, Hints }
}
