/*
 * Runs the game's level flow: it picks the starting level, tracks stars, unlocks and saved
 * currencies, and loads, restarts or completes level segments. Awake sets Inst, moves older save
 * keys to the current key format and runs UpdateStarSystem. That pass sets the unlock flags and
 * the lowest-scored level that Awake uses to choose the starting season, sketchbook and level.
 * StartRound or StartQuickPlay set the indices and call SegmentTransition. That call either scores
 * a finished level and shows the end screen, or fades to a new or reset segment spawned at the
 * fade midpoint. Most counters are static or live in PlayerPrefs, so they survive scene and
 * instance changes.
 */
using DG.Tweening;
using DWTD4.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DWTD4
{
    /// <summary>
    /// Scene singleton; Awake overwrites Inst, so the last instance to wake is the one every static
    /// accessor reads.
    /// </summary>
    public class Game : MonoBehaviour
    {
        /// <summary>
        /// Indexed by season. UpdateStarSystem reads entries 1 and 2 directly, so at least three
        /// seasons must be assigned.
        /// </summary>
        public SeasonDefinition[] seasonDefinitions;
        public SeasonDefinition challengeSeasonDefinition;
        /// <summary>
        /// Swapped into season 0, sketchbook 0 by SetNewFtueSketchbook; ratings saved for that slot
        /// stay under the same keys.
        /// </summary>
        public SketchbookDefinition newFtueSketchbook;
        /// <summary>
        /// Serialized source of pencils. Awake builds PencilLookup from it, keyed by nameId, and a
        /// sorted copy in Pencils.
        /// </summary>
        [SerializeField] Pencil[] pencils;
        public Color[] rarityColors;
        public Player playerPrefab;
        public float levelSpawnOffset;
        /// <summary>
        /// Duration handed to Fader.StartFade for every segment transition.
        /// </summary>
        public float levelTransitionTime;
        public float countdownTime;
        /// <summary>
        /// Extra seconds that DelayedRestart adds to the caller's delay before the level resets.
        /// </summary>
        public float deathSceneRestartDelay = .5f;

        [Header("Environments")]
        public CharacterArt[] characterArtAssignments;

        [Header("Fallbacks")]
        public Material spriteStencilMaterial;
        public Material defaultRopeMaterial;

        public float undrawableFlashes = 3;
        public float undrawableFlashTime = 1;
        public Color undrawableFlashColor = Color.red;

        [Header("Hax")]
        public TimedDestroy cannonPfx;


        /// <summary>
        /// Static, so the chosen season outlives this component; write it through
        /// CurrentSeasonIndex so the start-level offset stays in step.
        /// </summary>
        static int currentSeasonIndex = 0;
        int currentSketchbookIndex = 0;

        /// <summary>
        /// leadLeft counts down from maxLead while drawing. maxLead is reset from
        /// CurrentLevelSegment.Init() at every fade midpoint.
        /// </summary>
        static float leadLeft;
        static float maxLead;
        /// <summary>
        /// Deaths on the current level; reset to 0 when a round starts or a level completes, and
        /// compared against the hint thresholds.
        /// </summary>
        public static int levelDeaths = 0;

        /// <summary>
        /// Filled by UpdateStarSystem: the season of the first level, in play order, in an unlocked
        /// sketchbook with fewer than 3 stars, or the last season if there is none.
        /// </summary>
        int lowestUnfinishedSeason = 0;
        (int, int)[] lowestScoredLevelPerSeason;
        (int, int, int) lowestScoredLevelOverall;


        public static Game Inst { get; private set; }
        /// <summary>
        /// Reused across levels; SpawnPlayer only spawns from the pool when this is null.
        /// </summary>
        public static Player PlayerInstance { get; set; }

        /// <summary>
        /// Written only by SetPausedForHint.
        /// </summary>
        public static bool Paused { get; private set; }
        /// <summary>
        /// Frame number of the last unpause, kept so other code can tell a fresh resume apart.
        /// </summary>
        public static int LastUnpauseFrame { get; private set; }

        /// <summary>
        /// The setter rebuilds CurrentSeasonStartLevel as the total level count of all earlier
        /// seasons. For example, if season 0 has sketchbooks of 10 and 12 levels, setting 1 gives
        /// 22. It reads Game.Inst, so it must not run before Awake assigns Inst.
        /// </summary>
        public static int CurrentSeasonIndex {
            get { return currentSeasonIndex; }
            set {
                currentSeasonIndex = value;
                CurrentSeasonStartLevel = 0;
                for (int i = 0; i < currentSeasonIndex; i++) {
                    for (int j = 0; j < Game.Inst.seasonDefinitions[i].sketchbookDefinitions.Count; j++) {
                        CurrentSeasonStartLevel += Game.Inst.seasonDefinitions[i].sketchbookDefinitions[j].levelPaths.Count;
                    }
                }
            }
        }

        public static int CurrentSeasonStartLevel {
            get;
            private set;
        }

        public SeasonDefinition CurrentSeason { get { return seasonDefinitions[CurrentSeasonIndex]; } }
        public List<SketchbookDefinition> CurrentSketchbookDefinitions { get { return CurrentSeason.sketchbookDefinitions; } }
        /// <summary>
        /// The setter sums the level counts of the earlier sketchbooks in CurrentSeason, so set the
        /// season index first. With sketchbooks of 10 and 12 levels, index 2 gives a start level of
        /// 22.
        /// </summary>
        public int CurrentSketchbookIndex {
            get { return currentSketchbookIndex; }
            set {
                currentSketchbookIndex = value;
                CurrentSketchbookStartLevel = 0;
                for (int i = 0; i < currentSketchbookIndex; i++) {
                    CurrentSketchbookStartLevel += CurrentSeason.sketchbookDefinitions[i].levelPaths.Count;
                }
            }
        }

        public int CurrentSketchbookStartLevel {
            get;
            private set;
        }

        /// <summary>
        /// Index within the current sketchbook in normal play, or into DailyChallenges levelData
        /// during a challenge.
        /// </summary>
        public int CurrentLevelIndex { get; set; }

        /// <summary>
        /// Flat level number across the whole game. With a season start of 22, a sketchbook start
        /// of 10 and level 3, it is 35. During a challenge it is just the challenge level index.
        /// </summary>
        public int OverallLevelIndex => IsInDailyChallenge ? CurrentLevelIndex : CurrentSeasonStartLevel + CurrentSketchbookStartLevel + CurrentLevelIndex ;

        public bool IsFtueSketchbook => !IsInDailyChallenge && currentSeasonIndex == 0 && currentSketchbookIndex == 0;

        public int NextSegmentIndex { get; private set; } = 0;

        public SketchbookDefinition CurrentSketchbook {
            get { return CurrentSeason.sketchbookDefinitions[CurrentSketchbookIndex]; }
        }

        /// <summary>
        /// The data source switches on IsInDailyChallenge, so that flag must be set before a level
        /// is loaded.
        /// </summary>
        public LevelData CurrentLevelData => IsInDailyChallenge ? DailyChallenges.Inst.levelData[CurrentLevelIndex] : CurrentSketchbook.levelPaths[CurrentLevelIndex];

        public LevelSegment CurrentLevelSegment { get; private set; }
        /// <summary>
        /// Stored best rating for the current level. SegmentTransition reads it before saving the
        /// new rating, to work out the coin difference.
        /// </summary>
        public int CurrentStars {
            get {
                if (IsInDailyChallenge) return DailyChallenges.Inst.GetStarRating(CurrentLevelIndex);
                else return GetStarRating(CurrentSeasonIndex, CurrentSketchbookIndex, CurrentLevelIndex);
            }
        }

        /// <summary>
        /// Sorted copy of pencils. CurrentPencilIndex indexes this list, not the serialized array.
        /// </summary>
        public List<Pencil> Pencils { get; private set; }

        /// <summary>
        /// TotalStars through AllStarsCollected are all rebuilt from scratch by UpdateStarSystem.
        /// </summary>
        public static int TotalStars { get; private set; }
        public static int[] TotalStarsPerSeason { get; private set; }
        public static int CurrentTotalStars { get { return TotalStarsPerSeason[CurrentSeasonIndex]; } }
        /// <summary>
        /// Three stars per level, summed per season by UpdateStarSystem.
        /// </summary>
        public static int[] TotalPossibleStars { get; set; }
        public static int CurrentTotalPossibleStars { get { return TotalPossibleStars[CurrentSeasonIndex]; } }
        /// <summary>
        /// The last value written wins. It holds the sketchbook index of the final pair, in
        /// season-then-sketchbook order, whose season star total reached starsRequired.
        /// </summary>
        public static int UnlockedSketchbooks { get; private set; }
        /// <summary>
        /// True only when every level of every season has a rating above 0.
        /// </summary>
        public static bool GameComplete { get; private set; }
        /// <summary>
        /// True only when every level in an unlocked sketchbook has 3 stars.
        /// </summary>
        public static bool AllStarsCollected { get; private set; }
        public static bool LevelStarted { get; set; }
        /// <summary>
        /// The setter pushes the remaining fraction to the HUD. For example, 30 left of 120 shows
        /// 0.25.
        /// </summary>
        public static float LeadLeft {
            get { return leadLeft; }
            set {
                leadLeft = value;

                PNL_HUD.Inst?.UpdateLeadDisplay(leadLeft / maxLead);
            }
        }

        public static float LeadUsed => maxLead - leadLeft;

        public static DeathCutscene CurrentDeathScene { get; set; }
        /// <summary>
        /// Coroutine handle from the last DelayedRestart call.
        /// </summary>
        public Coroutine PendingRestart { get; private set; }

        public static Dictionary<LocIDs, Pencil> PencilLookup { get; private set; }
        /// <summary>
        /// Cleared only when StartRound moves to a different level index, so a retry of the same
        /// level keeps it.
        /// </summary>
        public static bool ScratchieTicketCollected { get; internal set; }
        /// <summary>
        /// Normal-play level index saved on entering a challenge and restored when the challenge
        /// run ends.
        /// </summary>
        public static int PrevNormalLevel { get; set; } = 0;
        public static bool IsInDailyChallenge { get; set; } = false;

        [Header("Stars")]
        public float leadMultiplierFor2Stars = 2;
        public float leadMultiplierFor3Stars = 3;

        [Header("Coins")]
        public int[] coinsPerStar = new int[4] { 0, 50, 100, 200 };
        /// <summary>
        /// The first this-many levels of every sketchbook are always unlocked.
        /// </summary>
        public int numPreviewLevels = 3;

        /// <summary>
        /// Needs the segment to allow an extra prompt and enough deaths on this level.
        /// </summary>
        public bool ShouldPromptHint => CurrentLevelSegment.additionalHintPrompt
            && levelDeaths >= CurrentLevelSegment.numDeathsForAdditionalHintPrompt;
        /// <summary>
        /// Shown when a hint was already used on the segment, or when a tutorial hint is due after
        /// the set number of deaths.
        /// </summary>
        public bool ShouldShowHint => CurrentLevelSegment.HintUsed
            || (CurrentLevelSegment.showTutorialHint && levelDeaths >= CurrentLevelSegment.numDeathsForHint);

        [Header("Hints")]
        public float hintPulseSpeed = 10;
        public float hintDrawSpeed = 2;
        public float hintReplayDelay = 1;

        /// <summary>
        /// Dictionary indexer, so an id missing from PencilLookup throws KeyNotFoundException.
        /// </summary>
        public Pencil CurrentPencilPrefab
        {
            get
            {
                return PencilLookup[CurrentPencilId];
            }
        }

        public LocIDs CurrentPencilId
        {
            get
            {
                // -1 marks that no pencil was ever chosen, and the grey pencil is returned.
                var idVal = PlayerPrefs.GetInt("CurrentPencilId", -1);

                if(idVal == -1)
                {
                    return LocIDs.Grey_Pencil;
                }
                else
                {
                    return (LocIDs)idVal;
                }
            }
            // Searches the sorted list to keep CurrentPencilIndex in step. If the id is absent,
            // the index keeps its old value but the id is still saved.
            set
            {
                for(int i = 0; i < Pencils.Count; ++i)
                {
                    if(Pencils[i].nameId == value)
                    {
                        CurrentPencilIndex = i;
                        break;
                    }
                }

                PlayerPrefs.SetInt("CurrentPencilId", (int)value);
            }
        }

        public int CurrentPencilIndex { get; private set; }

        /// <summary>
        /// Every read and write goes straight to PlayerPrefs. The setter also refreshes the bound
        /// UI text.
        /// </summary>
        public static int TotalCoins
        {
            get
            {
                return PlayerPrefs.GetInt("TotalCoins", 0);
            }
            set
            {
                PlayerPrefs.SetInt("TotalCoins", value);

                UiHookup<IntField.DataField, Text, int>.UpdateUiElement(IntField.DataField.TotalCoins, value);
            }
        }

        /// <summary>
        /// Saved like TotalCoins and mirrored to the UI on each write.
        /// </summary>
        public static int HintsAvailable
        {
            get
            {                
                return PlayerPrefs.GetInt("HintsAvailable", 0);
            }
            set
            {
                PlayerPrefs.SetInt("HintsAvailable", value);

                UiHookup<IntField.DataField, Text, int>.UpdateUiElement(IntField.DataField.HintsAvailable, value);
            }
        }

        /// <summary>
        /// Completions since the last scratchie, starting at 1. Each completion adds one, and it
        /// resets to 0 when a scratchie is enabled.
        /// </summary>
        public static int EorProgress
        {
            get
            {
                return PlayerPrefs.GetInt("EorProgress", 1);
            }
            set
            {
                PlayerPrefs.SetInt("EorProgress", value);
            }
        }

        /// <summary>
        /// -1 until a level is completed. Otherwise the analytics events pair this value with the
        /// current level.
        /// </summary>
        public static int PreviousOverallLevelIndex
        {
            get
            {
                return PlayerPrefs.GetInt("PreviousOverallLevelIndex", -1);
            }
            set
            {
                PlayerPrefs.SetInt("PreviousOverallLevelIndex", value);
            }
        }

        /// <summary>
        /// The challenge counterpart of PreviousOverallLevelIndex, with the same -1 meaning.
        /// </summary>
        public static int PreviousChallengeLevelIndex
        {
            get
            {
                return PlayerPrefs.GetInt("PreviousChallengeLevelIndex", -1);
            }
            set
            {
                PlayerPrefs.SetInt("PreviousChallengeLevelIndex", value);
            }
        }

        /// <summary>
        /// FixedUpdate sets this flag after 60 accumulated seconds, and the interstitial callback
        /// clears both fields.
        /// </summary>
        public bool m_IsShowInAdTime;
        public float m_ShowInAdTime;

        /// <summary>
        /// Key example: season 1, sketchbook 2, level 4 reads "StarRating_1_2_4". A missing key
        /// gives 0, which means unrated.
        /// </summary>
        public int GetStarRating(int seasonIndex, int sketchbookIndex, int levelIndex)
        {
            return PlayerPrefs.GetInt(string.Format("StarRating_{0}_{1}_{2}", seasonIndex, sketchbookIndex, levelIndex), 0);
        }

        /// <summary>
        /// Routes to the daily challenge store or to the season, sketchbook and level key,
        /// depending on the current mode.
        /// </summary>
        public void SetStarRating(int stars)
        {
            if (IsInDailyChallenge)
            {
                DailyChallenges.Inst.SetStarRating(CurrentLevelIndex, stars);
            }
            else
            {
                SetStarRating(CurrentSeasonIndex, currentSketchbookIndex, CurrentLevelIndex, stars);
            }
        }

        /// <summary>
        /// Only an improvement is saved and recounted; an equal or lower score leaves the save and
        /// totals unchanged.
        /// </summary>
        public void SetStarRating(int seasonIndex, int sketchbookIndex, int levelIndex, int stars)
        {
            if (stars > GetStarRating(seasonIndex, sketchbookIndex, levelIndex))
            {
                PlayerPrefs.SetInt(string.Format("StarRating_{0}_{1}_{2}", seasonIndex, sketchbookIndex, levelIndex), stars);

                UpdateStarSystem();
            }
        }

        public bool GetSeasonManuallyUnlocked(int seasonIndex)
        {
            return PlayerPrefs.GetInt(string.Format("SeasonUnlocked_{0}", seasonIndex), 0) == 1;
        }

        /// <summary>
        /// Recounts stars so the season's Unlocked flag updates, and refreshes the level list if it
        /// is on screen.
        /// </summary>
        public void ManuallyUnlockSeason(int seasonIndex)
        {
            PlayerPrefs.SetInt(string.Format("SeasonUnlocked_{0}", seasonIndex), 1);

            UpdateStarSystem();
            if (PNL_LevelSelect.Inst && PNL_LevelSelect.Inst.isActiveAndEnabled)
            {
                PNL_LevelSelect.Inst.UpdateLevels();
            }
        }

        public void ManuallyUnlockCurrentSeason()
        {
            ManuallyUnlockSeason(CurrentSeasonIndex);
        }

        public bool GetSketchbookManuallyUnlocked(int seasonIndex, int sketchbookIndex)
        {
            return PlayerPrefs.GetInt(string.Format("SketchbookUnlocked_{0}_{1}", seasonIndex, sketchbookIndex), 0) == 1;
        }

        public void ManuallyUnlockSketchbook(int seasonIndex, int sketchbookIndex)
        {
            PlayerPrefs.SetInt(string.Format("SketchbookUnlocked_{0}_{1}", seasonIndex, sketchbookIndex), 1);

            UpdateStarSystem();
        }

        public void ManuallyUnlockCurrentSketchbook()
        {
            ManuallyUnlockSketchbook(CurrentSeasonIndex, CurrentSketchbookIndex);
        }

        /// <summary>
        /// The first sketchbook of a season always counts as shown.
        /// </summary>
        public bool GetSketchbookUnlockShown(int seasonIndex, int sketchbookIndex)
        {
            return sketchbookIndex == 0 || PlayerPrefs.GetInt(string.Format("SketchbookUnlockShown_{0}_{1}", seasonIndex, sketchbookIndex), 0) == 1;
        }

        /// <summary>
        /// Events use 1-based numbers, so season 0, sketchbook 2 sends "SketchbookUnlock:3:1".
        /// </summary>
        public void SetSketchbookUnlockShown(int seasonIndex, int sketchbookIndex)
        {
            PlayerPrefs.SetInt(string.Format("SketchbookUnlockShown_{0}_{1}", seasonIndex, sketchbookIndex), 1);

            AnalyticsManager.SendTenjinEvent("sketchbook_" + (sketchbookIndex + 1) + "_" + (seasonIndex + 1));
            AnalyticsManager.SendGameAnalyticEvent("SketchbookUnlock:" + (sketchbookIndex + 1) + ":" + (seasonIndex + 1));
        }

        /// <summary>
        /// The order matters. Inst must exist before the CurrentSeasonIndex setter reads it. Old
        /// keys must be migrated before stars are counted. UpdateStarSystem must run before
        /// lowestUnfinishedSeason and the per-season entry points are used.
        /// </summary>
        private void Awake()
        {
            Application.targetFrameRate = 60;

            Inst = this;

            CheckForSerialisationUpdates();

            UpdateStarSystem();

            CurrentSeasonIndex = lowestUnfinishedSeason;

            FindSeasonEntryPoint();

            // Dictionary.Add throws if two pencils share a nameId.
            PencilLookup = new Dictionary<LocIDs, Pencil>();

            for (int i = 0; i < pencils.Length; ++i)
            {
                PencilLookup.Add(pencils[i].nameId, pencils[i]);
            }

            Pencils = new List<Pencil>(pencils);

            // Sort order: initially unlocked first, then free, then rarity ascending, then coin
            // cost ascending. bool.CompareTo ranks false below true, so comparing b to a puts true
            // first.
            Pencils.Sort(delegate (Pencil a, Pencil b)
            {
                var result = b.initiallyUnlocked.CompareTo(a.initiallyUnlocked);
                if (result != 0) return result;

                result = b.free.CompareTo(a.free);
                if (result != 0) return result;

                result = a.rarity.CompareTo(b.rarity);
                if (result != 0) return result;

                return a.coinCost.CompareTo(b.coinCost);
            });

            // Pencils has the same count as pencils, so this bound covers the sorted list. The
            // index found here refers to the sorted order.
            for (int i = 0; i < pencils.Length; ++i)
            {
                if (Pencils[i].nameId == CurrentPencilId)
                {
                    CurrentPencilIndex = i;
                }

                if (Pencils[i].Unlocked && !Pencils[i].initiallyUnlocked)
                {
                    Pencil.AtLeastOneBought = true;
                }
            }
        }

        /// <summary>
        /// Moves older save keys without a season number into season 0 keys. For example,
        /// "StarRating_2_5" becomes "StarRating_0_2_5" and the old key is deleted. A second run
        /// therefore finds nothing to move.
        /// </summary>
        void CheckForSerialisationUpdates()
        {

            for (int i = 0; i < seasonDefinitions[0].sketchbookDefinitions.Count; ++i)
            {
                if (PlayerPrefs.HasKey(string.Format("SketchbookUnlocked_{0}", i)))
                {
                    PlayerPrefs.SetInt(string.Format("SketchbookUnlocked_0_{0}", i), PlayerPrefs.GetInt(string.Format("SketchbookUnlocked_{0}", i), 0));
                    PlayerPrefs.DeleteKey(string.Format("SketchbookUnlocked_{0}", i));
                }

                if (PlayerPrefs.HasKey(string.Format("SketchbookUnlockShown_{0}", i)))
                {
                    PlayerPrefs.SetInt(string.Format("SketchbookUnlockShown_0_{0}", i), PlayerPrefs.GetInt(string.Format("SketchbookUnlockShown_{0}", i), 0));
                    PlayerPrefs.DeleteKey(string.Format("SketchbookUnlockShown_{0}", i));
                }

                for (int j = 0; j < seasonDefinitions[0].sketchbookDefinitions[i].levelPaths.Count; ++j)
                {
                    if (PlayerPrefs.HasKey(string.Format("StarRating_{0}_{1}", i, j)))
                    {
                        PlayerPrefs.SetInt(string.Format("StarRating_0_{0}_{1}", i, j), PlayerPrefs.GetInt(string.Format("StarRating_{0}_{1}", i, j), 0));
                        PlayerPrefs.DeleteKey(string.Format("StarRating_{0}_{1}", i, j));
                    }
                }
            }
        }

        public void SetNewFtueSketchbook()
        {
            seasonDefinitions[0].sketchbookDefinitions[0] = newFtueSketchbook;
            UpdateStarSystem();
        }

        /// <summary>
        /// Sets the sketchbook first so its setter recomputes the start level, then the level index
        /// from this season's lowest-scored entry.
        /// </summary>
        public void FindSeasonEntryPoint()
        {
            var scoreLevel = lowestScoredLevelPerSeason[CurrentSeasonIndex];
            CurrentSketchbookIndex = scoreLevel.Item1;
            CurrentLevelIndex = scoreLevel.Item2;
        }

        /// <summary>
        /// Start runs after every Awake in the loaded scene, so the other singletons used here are
        /// already assigned.
        /// </summary>
        private void Start()
        {
            DrawingManager.Inst.SpawnPencil(CurrentPencilPrefab);

            UiHookup<IntField.DataField, Text, int>.UpdateUiElement(IntField.DataField.TotalCoins, TotalCoins);
            UiHookup<IntField.DataField, Text, int>.UpdateUiElement(IntField.DataField.HintsAvailable, HintsAvailable);
            UiHookup<TextField.DataField, Text, string>.UpdateUiElement(TextField.DataField.TotalStars, string.Format("{0}/{1}", CurrentTotalStars, CurrentTotalPossibleStars));
        }

        /// <summary>
        /// Rebuilds every unlock flag and star total in play order. A season is unlocked while no
        /// unrated level has been seen in any earlier season, or when it was unlocked by hand. A
        /// sketchbook unlocks when it is the first one, when the season's stars so far meet its
        /// requirement, or when it was unlocked by hand.
        /// </summary>
        public void UpdateStarSystem()
        {
            TotalStars = 0;
            TotalStarsPerSeason = new int[seasonDefinitions.Length];
            TotalPossibleStars = new int[seasonDefinitions.Length];
            UnlockedSketchbooks = 0;

            // Shared by all seasons. Once a 0 rating is found, no later level can lower it, so
            // later seasons keep their default entry point.
            int lowestScoreFound = 3;

            lowestUnfinishedSeason = seasonDefinitions.Length - 1;
            lowestScoredLevelPerSeason = new (int, int)[seasonDefinitions.Length];


            GameComplete = true;
            AllStarsCollected = true;

            bool seasonUnlocked = true;

            for (int i = 0; i < seasonDefinitions.Length; ++i)
            {
                bool levelUnlocked = true;
                var seasonManuallyUnlocked = GetSeasonManuallyUnlocked(i);
                seasonDefinitions[i].Unlocked = seasonUnlocked || seasonManuallyUnlocked;

                for (int j = 0; j < seasonDefinitions[i].sketchbookDefinitions.Count; ++j)
                {
                    var sketchbookManuallyUnlocked = GetSketchbookManuallyUnlocked(i, j);

                    // Stars from this sketchbook are added only inside the level loop below, so
                    // the requirement is checked against earlier sketchbooks alone.
                    seasonDefinitions[i].sketchbookDefinitions[j].Unlocked = (j == 0 || TotalStarsPerSeason[i] >= seasonDefinitions[i].sketchbookDefinitions[j].starsRequired)
                        || sketchbookManuallyUnlocked;

                    seasonDefinitions[i].sketchbookDefinitions[j].StarsEarned = 0;

                    for (int k = 0; k < seasonDefinitions[i].sketchbookDefinitions[j].levelPaths.Count; ++k)
                    {
                        var rating = GetStarRating(i, j, k);
                        // With 3 preview levels and ratings 2,0,0,0,0, levels 0 to 2 are open.
                        // Level 1 being unrated clears levelUnlocked, so levels 3 and 4 stay
                        // locked.
                        seasonDefinitions[i].sketchbookDefinitions[j].levelPaths[k].Unlocked = (k < numPreviewLevels 
                            || rating > 0
                            || (levelUnlocked && seasonDefinitions[i].Unlocked)) || sketchbookManuallyUnlocked;

                        // One unrated level locks every later level in this season and every later
                        // season, unless it is unlocked by hand.
                        if (rating == 0)
                        {
                            GameComplete = false;
                            seasonUnlocked = false;
                            levelUnlocked = false;
                        }

                        seasonDefinitions[i].sketchbookDefinitions[j].StarsEarned += rating;
                        TotalStars += rating;
                        TotalStarsPerSeason[i] += rating;

                        // Records only a strictly lower rating, so the first level at each new
                        // lowest becomes the entry point.
                        if (rating < lowestScoreFound && seasonDefinitions[i].sketchbookDefinitions[j].Unlocked)
                        {
                            AllStarsCollected = false;
                            lowestUnfinishedSeason = Mathf.Min(i, lowestUnfinishedSeason);
                            lowestScoreFound = rating;

                            lowestScoredLevelPerSeason[i] = (j, k);
                        }
                    }

                    // Unlike the unlock check above, this threshold includes the stars from this
                    // sketchbook's own levels.
                    if (TotalStarsPerSeason[i] >= seasonDefinitions[i].sketchbookDefinitions[j].starsRequired)
                    {
                        UnlockedSketchbooks = j;
                    }

                    TotalPossibleStars[i] += (seasonDefinitions[i].sketchbookDefinitions[j].levelPaths.Count * 3);
                }
            }

            UiHookup<TextField.DataField, Text, string>.UpdateUiElement(TextField.DataField.TotalStars, string.Format("{0}/{1}", CurrentTotalStars, CurrentTotalPossibleStars));
            // The pack buttons stay visible only for seasons that are unlocked and not yet bought.
            UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.Season2PackButton, !Store.Season2PackBought && seasonDefinitions[1].Unlocked);
            UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.Season3PackButton, !Store.Season3PackBought && seasonDefinitions[2].Unlocked);
        }

        /// <summary>
        /// The same sum as the CurrentSketchbookIndex setter, but for any season. Sketchbooks of 10
        /// and 12 levels put sketchbook 2 at 22.
        /// </summary>
        public int GetSketchbookStartIndex(int season, int sketchbook)
        {
            var startIdx = 0;

            for (int i = 0; i < sketchbook; ++i)
            {
                startIdx += seasonDefinitions[season].sketchbookDefinitions[i].levelPaths.Count;
            }

            return startIdx;
        }

        /// <summary>
        /// Sets the level and mode, clears the old segment, then runs a fresh progress transition.
        /// The pushed event label is the 1-based level number within the season.
        /// </summary>
        public void StartRound(int _levelIndex, bool isDailyChallenge = false)
        {
            if(CurrentLevelIndex != _levelIndex)
            {
                ScratchieTicketCollected = false;
                PNL_HUD.Inst.scratchieDisplay.SetActive(false);
            }

            // Saved before CurrentLevelIndex is overwritten, so the challenge exit can return to
            // it.
            if(isDailyChallenge) { PrevNormalLevel = CurrentLevelIndex; }

            CurrentLevelIndex = _levelIndex;
            if(!isDailyChallenge) { PNL_GameSelect.SetQuickPlay(); }

            // Must be set before SegmentTransition, because CurrentLevelData picks its source from
            // this flag.
            IsInDailyChallenge = isDailyChallenge;

            NextSegmentIndex = 0;

            // With no current segment, SegmentTransition skips the completion branch and just
            // loads the new level at the fade midpoint.
            RemoveCurrentLevel();
            SegmentTransition(true);
            levelDeaths = 0;
            PNL_HUD.Inst.SetHintNotification(false);

            int levelInSketchbook = Inst.CurrentSketchbookStartLevel + Inst.CurrentLevelIndex + 1;
            EventPush.PushEvent("Start_Lv" + (CurrentSeasonIndex + 1) + "_" + levelInSketchbook);
            Debug.LogError("开始_Lv" + (CurrentSeasonIndex + 1) + "_" + levelInSketchbook);
        }

        /// <summary>
        /// Season before sketchbook, since the sketchbook setter reads CurrentSeason.
        /// </summary>
        public void StartQuickPlay(int season, int sketchbook, int level)
        {
            CurrentSeasonIndex = season;
            CurrentSketchbookIndex = sketchbook;
            StartRound(level, false);
        }

        void ResetAudio()
        {
            if (AudioController.IsPlaying("Obstacle_Bee_Moving_Lp"))
            {
                AudioController.Stop("Obstacle_Bee_Moving_Lp");
            }
        }

        /// <summary>
        /// With _progress true and no _eor on a live segment, it scores the level and shows the end
        /// screen without fading. With _progress and _eor, it advances the indices and fades to the
        /// next level. With _progress false, it resets the same segment after a death.
        /// _skipTransition keeps the drawn lines.
        /// </summary>
        public void SegmentTransition(bool _progress, bool _skipTransition = false, bool _eor = false)
        {
            // Stops segment coroutines first, so none of them runs against a segment that is being
            // reset or replaced.
            CurrentLevelSegment?.StopAllCoroutines();
            ViewportBars.Inst.gameObject.SetActive(true);

            if (CurrentDeathScene)
            {
                Pooling.Recycle(CurrentDeathScene);
                CurrentDeathScene = null;
            }

            LevelStarted = false;

            DrawingManager.Inst.FinishDrawing(false, false, true);

            DrawingManager.Inst.enabled = false;

            if (!PanelManager.Instance.IsScreenEnabled(PanelID.HUD))
            {
                PanelManager.Instance.EnableScreenInstant(PanelID.HUD);
            }

            PNL_HUD.Inst.BtnSetLocked(false);

            // Death restart: physics and looped sound stop at once, and the segment is rebuilt at
            // the fade midpoint.
            if (!_progress && !_eor)
            {
                CurrentLevelSegment?.SetPhysicsEnabled(false);
                AudioController.StopCategory("Looped_SFX", 0);
            }
            else
            {
                if (CurrentLevelSegment && !_eor)
                {
                    EorProgress += 1;

                    PanelManager.Instance.SwitchToScreen(PanelID.HUD, PanelID.EOR);
                    levelDeaths = 0;

                    var howManyStarsDidTheyEarn = CurrentLevelSegment.CurrentStarsAwarded;
                    // Reads CurrentStars before SetStarRating saves the new score, otherwise the
                    // difference would always be 0. Max stops a worse replay from giving negative
                    // coins.
                    var coinsAwarded = Mathf.Max(0, coinsPerStar[howManyStarsDidTheyEarn] - coinsPerStar[CurrentStars]);

                    if (Store.Inst.CoinBoostActive)
                    {
                        // The cast truncates. 150 coins with a 0.5 multiplier becomes 225.
                        coinsAwarded += (int)(coinsAwarded * RemoteSync.CoinBoostDurationMultiplier);
                    }

                    SetStarRating(howManyStarsDidTheyEarn);

                    PNL_EOR.Inst.PrepareEor(howManyStarsDidTheyEarn, coinsAwarded, true);

                    if(IsInDailyChallenge)
                    {
                        if (PreviousChallengeLevelIndex == -1)
                        {
                            AnalyticsManager.SendGameAnalyticEvent("ChallengeLevelComplete:L_" + OverallLevelIndex);
                        }
                        else
                        {
                            AnalyticsManager.SendGameAnalyticEvent("ChallengeLevelComplete:L_" + PreviousChallengeLevelIndex + "_" + OverallLevelIndex + ":" + TotalCoins);
                        }

                        PreviousChallengeLevelIndex = OverallLevelIndex;
                    }
                    else
                    {
                        if (PreviousOverallLevelIndex == -1)
                        {
                            AnalyticsManager.SendGameAnalyticEvent("LevelComplete:L_" + OverallLevelIndex);
                        }
                        else
                        {
                            AnalyticsManager.SendGameAnalyticEvent("LevelComplete:L_" + PreviousOverallLevelIndex + "_" + OverallLevelIndex + ":" + TotalCoins);
                        }

                        PreviousOverallLevelIndex = OverallLevelIndex;
                    }

                    // Returns before the fade, so the finished segment stays in place behind the
                    // end screen.
                    return;
                }
                else if (CurrentLevelSegment)
                {
                    levelDeaths = 0;
                    CurrentLevelSegment.SetPhysicsEnabled(false);
                    AudioController.StopCategory("Looped_SFX", 0);
                    AudioController.StopCategory("SFX_BoulderAudio", 0);
                    AudioController.SetCategoryVolume("SFX_BoulderAudio", 0.01f);
                    AudioController.Stop(CurrentLevelSegment.audioAmbience);
                    AudioController.Stop(CurrentLevelSegment.audioMusic);
                    AudioController.Stop(CurrentLevelSegment.audioObstacleLoop);
                }
                else PNL_HUD.Inst.countdownText.text = "";
            }

            // Captured before the midpoint replaces CurrentLevelSegment, so the old segment can
            // still be destroyed there.
            var lastLevel = CurrentLevelSegment;
            lastLevel?.SetPhysicsEnabled(false);

            // Indices advance before the fade, so the midpoint loads the next level's data.
            if (_progress && _eor)
            {
                if (IsInDailyChallenge)
                {
                    NextChallengeProgression();
                }
                else
                {
                    NextLevelProgression();
                }
            }

            Fader.Inst.StartFade(levelTransitionTime,
            delegate // At midpoint
            {
                // An interstitial is shown only if this level had a death, the level's number
                // within the season is past 11, and the 60-second ad timer has run out.
                if(levelDeaths > 0 && Inst.CurrentSketchbookStartLevel + Inst.CurrentLevelIndex + 1 > 11 && m_IsShowInAdTime)
                {
                    AppicHub.ShowInterstitial("YOUR_INTERSTITIAL_PLACEMENT_ID", delegate ()
                    {
                        AudioController.UnpauseAll(0);
                        
                        m_ShowInAdTime = 0;
                        m_IsShowInAdTime = false;
                    });
                }

                // Spawn the level/death scene
                GameObject levelPrefab = null;
                if (_progress)
                {
                    // Loads the segment prefab from the Resources path stored in the level data.
                    levelPrefab = Resources.Load<GameObject>(CurrentLevelData.path);
                    CurrentLevelSegment = Instantiate(levelPrefab).GetComponent<LevelSegment>();

                    if (CurrentLevelSegment.scratchiePickup)
                    {
                        // With a frequency of 3, the scratchie appears once EorProgress reaches 3,
                        // and the counter then drops to 0.
                        if (EorProgress >= RemoteSync.ScratchieLevelFrequency)
                        {
                            CurrentLevelSegment.EnableScratchie(true);
                            EorProgress = 0;
                        }
                        else
                        {
                            CurrentLevelSegment.EnableScratchie(false);
                        }
                    }
                }
                else
                {
                    // A restart with no segment has nothing to reset, so the rest of the midpoint
                    // is skipped.
                    if (!CurrentLevelSegment) return;

                    int levelInSketchbook = Inst.CurrentSketchbookStartLevel + Inst.CurrentLevelIndex + 1;
                    EventPush.PushEvent("Failure_Lv" + (CurrentSeasonIndex + 1) + "_" + levelInSketchbook);
                    Debug.LogError("失败_Lv" + (CurrentSeasonIndex + 1) + "_" + levelInSketchbook);

                    CurrentLevelSegment.gameObject.SetActive(true);
                    CurrentLevelSegment.ResetRigidbodies();
                }
                PNL_HUD.Inst.InitForLevel();

                // Spawn the player
                SpawnPlayer();
                if(_eor) { Player.ClearAllBlood(); }
                // Assignment runs right to left: maxLead is set first, so the LeadLeft setter
                // reports a full lead of 1.
                LeadLeft = maxLead = CurrentLevelSegment.Init();
                MainCam.Inst.cam.backgroundColor = CurrentLevelSegment.BgColor;

                // Restarts from DelayedRestart pass _skipTransition true, which keeps the player's
                // drawn lines.
                if (!_skipTransition) DrawingManager.Inst.DestroyLines();

                // Only a progress transition destroys the old segment. On a restart, lastLevel is
                // the segment being reused.
                if (lastLevel != null & _progress)
                {
                    Player.ClearAllBlood();
                    Destroy(lastLevel.gameObject);
                    Resources.UnloadUnusedAssets();
                }
                ViewportBars.Inst.UpdateBarColors(CurrentLevelSegment.environment);

            },
            delegate // End
            {
                // In preview mode, drawing stays disabled and no start analytics are sent.
                if (DrawingManager.InPreviewMode)
                {
                    return;
                }

                PNL_HUD.Inst.countdownText.enabled = false;

                CurrentLevelSegment.FlashUndrawable();

                if (IsInDailyChallenge)
                {
                    if (PreviousChallengeLevelIndex == -1)
                    {
                        AnalyticsManager.SendGameAnalyticEvent("ChallengeLevelStart:L_" + OverallLevelIndex);
                    }
                    else
                    {
                        AnalyticsManager.SendGameAnalyticEvent("ChallengeLevelStart:L_" + PreviousChallengeLevelIndex + "_" + OverallLevelIndex);
                    }
                }
                else
                {
                    if (PreviousOverallLevelIndex == -1)
                    {
                        AnalyticsManager.SendGameAnalyticEvent("LevelStart:L_" + OverallLevelIndex);
                    }
                    else
                    {
                        AnalyticsManager.SendGameAnalyticEvent("LevelStart:L_" + PreviousOverallLevelIndex + "_" + OverallLevelIndex);
                    }
                }
                

                // Drawing is enabled only once the fade ends, so no input lands during the
                // transition.
                DrawingManager.Inst.enabled = true;

                if (ShouldShowHint)
                {
                    CurrentLevelSegment.SetHintsEnabled(true);
                }
            });
        }

        private void FixedUpdate()
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this adds up real
            // seconds towards the 60-second threshold.
            m_ShowInAdTime += Time.deltaTime;
            if (m_ShowInAdTime > 60)
            {
                m_IsShowInAdTime = true;
            }
        }
        public void NextChallengeProgression()
        {
            // Advances until the level index reaches the max index wrapped by the button count. A
            // max of 7 with 5 buttons stops at level 2.
            if (CurrentLevelIndex < PNL_DailyChallenges.CurrentMaxLevelIndex % PNL_DailyChallenges.CurrentButtons.Count)
            {
                CurrentLevelIndex += 1;
            }
            else
            {
                // Ends the challenge run, returns to the challenge panel and restores the saved
                // normal level.
                RemoveCurrentLevel();
                PanelManager.Instance.EnableScreen(PanelID.Nav);
                PanelManager.Instance.EnableScreen(PanelID.Currency);
                PNL_Currency.Inst.starDisplay.SetActive(false);
                PanelManager.Instance.SwitchToScreen(PanelID.HUD, PanelID.DailyChallenges);
                IsInDailyChallenge = false;
                Inst.CurrentLevelIndex = PrevNormalLevel;
            }
        }

        /// <summary>
        /// Moves to the next level, then the next sketchbook, then the next season. At the very end
        /// the indices stay put and the level is removed.
        /// </summary>
        public void NextLevelProgression()
        {
            if (CurrentLevelIndex < CurrentSketchbook.levelPaths.Count - 1) // If theres another level
            {
                CurrentLevelIndex += 1;
            }
            else if (CurrentSketchbookIndex < CurrentSeason.sketchbookDefinitions.Count - 1) // If its not the last sketchbook
            {
                CurrentLevelIndex = 0;
                CurrentSketchbookIndex += 1;
            }
            else if (CurrentSeasonIndex < seasonDefinitions.Length - 1) // If its not the last season 
            {
                CurrentLevelIndex = 0;
                // Sketchbook is set to 0 before the season changes; with index 0 the setter's sum
                // is empty, so the result does not depend on the season.
                CurrentSketchbookIndex = 0;
                CurrentSeasonIndex += 1;
            }
            else // Its the last sketchbook in the last season!
            {
                RemoveCurrentLevel();
                PanelManager.Instance.EnableScreen(PanelID.Nav);
                PanelManager.Instance.EnableScreen(PanelID.Currency);
                PNL_Currency.Inst.starDisplay.SetActive(false);
            }

            PNL_GameSelect.SetQuickPlay();

            // After advancing, a locked sketchbook or level sends the player to the matching
            // selection screen instead of loading it.
            if (!CurrentSketchbook.Unlocked)
            {
                RemoveCurrentLevel();
                PanelManager.Instance.EnableScreen(PanelID.Nav);
                PanelManager.Instance.EnableScreen(PanelID.Currency);
                PNL_Currency.Inst.starDisplay.SetActive(true);
                PanelManager.Instance.SwitchToScreen(PanelID.HUD, PanelID.SketchbookSelect);
            }
            else if (!CurrentLevelData.Unlocked)
            {
                RemoveCurrentLevel();
                PanelManager.Instance.EnableScreen(PanelID.Nav);
                PanelManager.Instance.EnableScreen(PanelID.Currency);
                PNL_Currency.Inst.starDisplay.SetActive(true);
                PanelManager.Instance.SwitchToScreen(PanelID.HUD, PanelID.LevelSelect);

                // Show season unlocked popup if we didn't happen to show it earlier
                if (!CurrentSeason.Unlocked)
                {
                    PanelManager.Instance.popupController.PopupOrQueue(PopupWindowContainer.PopupIDs.SeasonUnlock);
                }
            }
        }

        /// <summary>
        /// Called when play begins. The player is unparented from the segment and its physics is
        /// turned on, with rotation frozen.
        /// </summary>
        public void StartLevel()
        {
            PNL_HUD.Inst.SetHintNotification(false);
            PNL_HUD.Inst.SetHintButtonEnabled(false);

            LevelStarted = true;
            PNL_HUD.Inst.countdownText.enabled = false;
            CurrentLevelSegment.SetPhysicsEnabled(true);
            CurrentLevelSegment.StartTimers();
            PlayerInstance.transform.SetParent(null);
            PlayerInstance.rb.simulated = true;

            PlayerInstance.rb.constraints = RigidbodyConstraints2D.FreezeRotation;

            // The blocked check starts only on segments that use the death countdown.
            if (!CurrentLevelSegment.noDeathCountdown)
            {
                PlayerInstance.StartBlockedCheck();
            }

            if (!CurrentLevelSegment.staticLevel)
            {
                PlayerInstance.CurrentArt.Anim.Play("Walk", 0, 0f);
                AudioController.Play("Player_Move_Start");
            }
        }

        /// <summary>
        /// Physics is toggled only when its state differs from the one wanted. On pause the
        /// velocity is zeroed; on resume the frame is recorded.
        /// </summary>
        internal void SetPausedForHint(bool pause)
        {
            Paused = pause;

            if (CurrentLevelSegment.PhysicsEnabled == pause)
            {
                CurrentLevelSegment.SetPhysicsEnabled(!pause);
            }

            CurrentLevelSegment.SetAllPfxPaused(pause);
            DrawingManager.Inst.SetAllLinesPhysicsEnabled(!pause);
            PlayerInstance.rb.simulated = !pause;

            if (pause)
            {
                PlayerInstance.rb.velocity = Vector3.zero;
            }
            else
            {
                LastUnpauseFrame = Time.frameCount;
            }

            PlayerInstance.CurrentArt.Anim.Play(pause ? "Idle" : "Walk", 0, 0f);
        }

        /// <summary>
        /// A full reset refills to maxLead; otherwise the given amount is added back, so 40 left
        /// plus 20 refunded gives 60.
        /// </summary>
        internal void ResetLead(float leadUsed, bool fullReset)
        {
            if (fullReset)
            {
                LeadLeft = maxLead;
            }
            else
            {
                LeadLeft += leadUsed;
            }

            PNL_HUD.Inst.ResetLeadDisplay();
        }

        /// <summary>
        /// An existing player is reparented and moved to the segment's spawn offset; otherwise one
        /// is spawned there from the pool. Both paths end in Restart.
        /// </summary>
        private void SpawnPlayer()
        {
            if (PlayerInstance)
            {
                PlayerInstance.transform.parent = CurrentLevelSegment.transform;
                PlayerInstance.transform.position = CurrentLevelSegment.transform.position + CurrentLevelSegment.playerSpawnPos;
            }
            else
            {
                PlayerInstance = Pooling.Spawn(playerPrefab.gameObject, CurrentLevelSegment.transform, CurrentLevelSegment.transform.position + CurrentLevelSegment.playerSpawnPos, Quaternion.identity) as Player;
            }
            PlayerInstance.Restart(CurrentLevelSegment);
        }

        /// <summary>
        /// Clears lines and blood and destroys the segment. The null reference makes the next
        /// transition treat the following load as fresh.
        /// </summary>
        public void RemoveCurrentLevel()
        {
            DrawingManager.Inst?.DestroyLines();
            Player.ClearAllBlood();
            if (CurrentLevelSegment) { Destroy(CurrentLevelSegment.gameObject); }
            CurrentLevelSegment = null;
        }

        /// <summary>
        /// The total wait is the caller's delay plus deathSceneRestartDelay, so 1 becomes 1.5
        /// seconds. The restart then resets the segment and keeps the lines.
        /// </summary>
        public void DelayedRestart(float _delay)
        {
            PendingRestart = StartCoroutine(EdUtils.Delay(_delay + deathSceneRestartDelay, () => SegmentTransition(false, true)));
        }

        void Update()
        {
            // Handles the Escape key, which Unity also reports for the Android back button. Only
            // the first matching case runs: close a popup, restart from the HUD, close the
            // jackpot, leave the end screen, ask to quit, or go back in navigation.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (PanelManager.Instance.popupController.isActiveAndEnabled)
                {
                    PanelManager.Instance.popupController.PopupCancelled();
                }
                else if (PNL_HUD.Inst && PNL_HUD.Inst.isActiveAndEnabled)
                {
                    PNL_HUD.Inst.Restart();
                }
                else if (PNL_Jackpot.Inst && PNL_Jackpot.Inst.isActiveAndEnabled)
                {
                    PNL_Jackpot.Inst.BtnClose();
                }
                else if (PNL_EOR.Inst && PNL_EOR.Inst.isActiveAndEnabled)
                {
                    PanelManager.Instance.SwitchToScreen(PanelID.EOR, PanelID.LevelSelect);
                    PNL_EOR.Inst.RemoveCurrentLevel(true);
                }
                else if ((PNL_GameSelect.Inst && PNL_GameSelect.Inst.isActiveAndEnabled && !PanelManager.Instance.panels[(int)PanelID.Choose].isActiveAndEnabled)
                    || (PNL_MainMenu.Inst && PNL_MainMenu.Inst.isActiveAndEnabled))
                {
                    PanelManager.Instance.popupController.PopupOrQueue(PopupWindowContainer.PopupIDs.Quit);
                }
                else if (PNL_Nav.Inst && PNL_Nav.Inst.backButton.activeInHierarchy)
                {
                    PNL_Nav.Inst.BtnBack();
                }
            }
        }
    }
}
