/*
 * Runs a daily reward calendar panel that loads one row per day from a tab-separated text table,
 * spawns one card per row and keeps the claim and play buttons in step with whichever card is
 * snapped to the centre. InitializeData must run before the panel is enabled, since OnEnable
 * spawns cards from the parsed rows and relies on the scroll snap callback it registers. Progress
 * is a single stored number, the highest claimed day, which decides both whether the panel opens
 * on launch and which cards start out claimed. Claiming reads the card at currentIndex, which is
 * set to today's zero-based index once the panel has laid out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TorvaRia;
using System;

public class UI_AdventCalendar : MonoBehaviour
{
    internal static UI_AdventCalendar instance;

    // Const
    private const string dataPath = "CSVs/AdventData";
    private const string claimedItemsKey = "HighestClaimedDay";

    [Header("Advent Cards")]
    [SerializeField] private GameObject adventCardPrefab;
    [SerializeField] private Transform  adventCardParent;

    [Header("Scroll Snap")]
    [SerializeField] private HorizontalScrollSnap scrollSnap;

    [Header("Text")]
    [SerializeField] private Text daysRemainingText;

    [Header("Claim Buttons")]
    [SerializeField] private GameObject claimButton;
    [SerializeField] private GameObject playButton;

    // Data
    private List<AdventData> allAdventData = new List<AdventData>();

    // Runtime
    private List<AdventCard> activeAdventCards = new List<AdventCard>();

    private int currentIndex;

    public void InitializeData ()
    {
        if(instance == null) {
            instance = this;
        }

        List<string[]> stringAdventData = PopulateFromCSV(Resources.Load<TextAsset>(dataPath), true);

        for(int i = 0, count = stringAdventData.Count; i < count; i++) {
            allAdventData.Add(new AdventData(stringAdventData[i]));
        }

        // Removing the handler before adding it keeps repeated calls from registering
        // OnItemPosChanged twice.
        scrollSnap.OnItemPosChanged -= OnItemPosChanged;
        scrollSnap.OnItemPosChanged += OnItemPosChanged;

        // Check if required prefs exist
        if(!PlayerPrefs.HasKey(claimedItemsKey)) {
            PlayerPrefs.SetInt(claimedItemsKey, 0);
        }
    }

    public void CheckForShowOnLaunch ()
    {
        int highestDayClaimed = PlayerPrefs.GetInt(claimedItemsKey, 0);

        // The stored value is a day of the month, so the panel opens whenever today's day is later
        // than the last claimed one.
        if(DateTime.Now.Day > highestDayClaimed) {
            PanelManager.Instance.EnableScreen(PanelID.AdventCalendar);
        }
    }

    private void OnEnable()
    {
        SpawnAllCards();

        StartCoroutine(DelaySnapValue());

        // The count assumes a 31-day month; on day 24 this gives 7 and shows "7 Days Left!".
        int dayDiff = 31 - DateTime.Now.Day;

        if(dayDiff == 1) {
            daysRemainingText.text = "1 Day Left!";
        }
        else {
            daysRemainingText.text = string.Format("{0} Days Left!", dayDiff);
        }
    }

    private void OnDisable ()
    {
        int currentDay = DateTime.Now.Day;

        // Cards are zero-based, so day 5 maps to index 4.
        scrollSnap.SetTargetItem(currentDay - 1, true);
        
        scrollSnap.scrollRect.velocity = Vector2.zero;
    }

    private IEnumerator DelaySnapValue ()
    {
        // Waiting a frame lets the newly spawned cards exist in the layout before the scroll snap
        // rebuilds its item list.
        yield return new WaitForEndOfFrame();

        scrollSnap.RefreshItemList();
        // Cards are zero-based, so day 5 maps to index 4.
        currentIndex = DateTime.Now.Day - 1;
        scrollSnap.SetTargetItem(currentIndex, true);

        // A second frame wait lets the snap take effect before the position callbacks update the
        // card scales and buttons.
        yield return new WaitForEndOfFrame();
        // Animate the scale down and scale up for the correct card and link buttons
        scrollSnap.TriggerPosChangedCallbacks();
    }

    private void SpawnAllCards ()
    {
        // Cards are spawned only once; later enables reuse them.
        if(activeAdventCards.Count > 0) {
            return;
        }

        int highestDayClaimed = PlayerPrefs.GetInt(claimedItemsKey, 0);

        for(int i = 0, count = allAdventData.Count; i < count; i++) {
            AdventCard spawnedCard = Instantiate(adventCardPrefab, adventCardParent, false).GetComponent<AdventCard>();

            // A card counts as claimed when its one-based day is at or below the stored highest
            // day, so a stored 3 marks cards 0 to 2 claimed.
            spawnedCard.Init(allAdventData[i], i, highestDayClaimed >= i + 1);
            activeAdventCards.Add(spawnedCard);
        }
    }

    public void ClosePanel ()
    {
        this.gameObject.SetActive(false);
    }

    public void ClaimPrize ()
    {
        // This guard means a card's rewards can be granted only once.
        if(activeAdventCards[currentIndex].isClaimed) {
            return;
        }

        // Only the highest claimed day is stored, so a later claim covers every earlier card on
        // the next spawn.
        PlayerPrefs.SetInt(claimedItemsKey, allAdventData[currentIndex].day);

        activeAdventCards[currentIndex].Init(allAdventData[currentIndex], currentIndex, true);

        for(int i = 0, count = allAdventData[currentIndex].rewards.Length; i < count; i++) {
            // Each reward string is read as a type and a value separated by the first dot.
            string rewardType =  allAdventData[currentIndex].rewards[i].Split('.')[0];
            string rewardValue = allAdventData[currentIndex].rewards[i].Split('.')[1];

            switch (rewardType.ToLower())
            {
                case "coins":
                    int coinValue = int.Parse(rewardValue);
                    DWTD4.Game.TotalCoins += coinValue;
                    break;
                case "hints":
                    int hintsValue = int.Parse(rewardValue);
                    DWTD4.Game.HintsAvailable += hintsValue;
                    break;
                case "pens":
                    LocIDs pencilName = (LocIDs)Enum.Parse(typeof(LocIDs), rewardValue);
                    // A drawing tool that is already unlocked is converted into 2000 coins
                    // instead, and the analytics event is sent in both cases.
                    if(DWTD4.Game.PencilLookup[pencilName].Unlocked == false) {
                        DWTD4.Game.PencilLookup[pencilName].Unlocked = true;
                    }
                    else {
                        DWTD4.Game.TotalCoins += 2000;
                    }
                    AnalyticsManager.SendGameAnalyticEvent($"PencilUnlock:{pencilName}");
                    break;

            }
        }

        Debug.Log("Claim Prize!");

        // The claim button is shown only on today's card for the current game while it is
        // unclaimed, and the play button only on today's card for another game.
        claimButton.SetActive(activeAdventCards[currentIndex].index + 1 == DateTime.Now.Day && activeAdventCards[currentIndex].isCurrentGame && !activeAdventCards[currentIndex].isClaimed);
        playButton.SetActive(activeAdventCards[currentIndex].index + 1 == DateTime.Now.Day && !activeAdventCards[currentIndex].isCurrentGame);
    }

    public void OpenGameLink ()
    {
        string gameURL = string.Empty;

        // A game number with no case leaves the address empty.
        switch (allAdventData[currentIndex].game)
        {
            case 1:
                gameURL = "https://play.google.com/store/apps/details?id=com.example.gameone&hl=en_AU";
                break;
            case 2:
                gameURL = "https://play.google.com/store/apps/details?id=com.example.gametwo&hl=en_AU";
                break;
            case 3:
                gameURL = "https://play.google.com/store/apps/details?id=com.example.gamethree&hl=en_AU";
                break;
            case 4:
                gameURL = "https://play.google.com/store/apps/details?id=com.example.gamefour&hl=en_AU";
                break;
            default:
                break;
        }

        Debug.Log("Opening Game Link: " + gameURL);

        // Open in Browser
        Application.OpenURL(gameURL);
    }

    private void OnItemPosChanged (RectTransform _rectTrans, float _relPosX)
    {
        AdventCard _card = _rectTrans.GetComponent<AdventCard>();
        _card.OnPosChanged(_relPosX);

        // The callback fires for every item as it moves, but only the snapped card drives the
        // buttons.
        if (scrollSnap.snapIndex == _card.index)
        {
            claimButton.SetActive(_card.index + 1 == DateTime.Now.Day && _card.isCurrentGame && !_card.isClaimed);
            playButton.SetActive(_card.index + 1 == DateTime.Now.Day && !_card.isCurrentGame);
        }
    }

    public static List<string[]> PopulateFromCSV (TextAsset _csv, bool isTabs = true)
    {
        List<string[]> csvItems = new List<string[]>();

        // Row 0 is treated as a header and skipped by the loop below.
        string[] csvLines = _csv.text.Split('\n');

        // Populate CSV items
        for (int i = 1; i < csvLines.Length; i++)
        {
            if (!string.IsNullOrEmpty(csvLines[i]))
            {
                // A literal backslash-n in a cell becomes a real line break, and a trailing
                // carriage return is trimmed so files saved with Windows line endings parse the
                // same.
                csvLines[i] = csvLines[i].Replace(@"\n", "\n");
                
                string[] line = csvLines[i].TrimEnd('\r').Split(isTabs ? '\t' : ',');

                csvItems.Add(line);
            }
        }

        if (csvItems.Count > 0)
        {
            return csvItems;
        }

        // With no data rows the method logs an error and returns null rather than an empty list.
        Debug.LogError("There was no data in this CSV: " + _csv.name);

        return null;
    }
}
