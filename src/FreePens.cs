/*
 * Offers one locked pencil for free, keeping the choice, refresh times and popup flag in
 * PlayerPrefs. Start sets up the schedule on first run. Update calls CheckForNewPen each frame,
 * which picks a new pen with FindNewFreePen once the next refresh time passes, then resets both
 * times and clears the popup flag. Update and the timer read cached copies of the stored times,
 * reloaded in Start and on focus. A pen can be claimed for timerHours, but it is only replaced
 * after refreshDays.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class FreePens : MonoBehaviour
{
	public int notificationsToScheduleInAdvance = 4;
	public int refreshDays = 7;
	public int timerHours = 24;

	public LocIDs notificationLocId;

	DateTime cachedLastPenRefresh;
	DateTime cachedNextPenRefresh;

	public static FreePens Inst { get; private set; }

	/// <summary>
	/// A null pen counts as claimed, so when nothing could be picked the timer and popups stay off.
	/// </summary>
	public bool									PenClaimed => CurrentFreePen == null || CurrentFreePen.Unlocked;
	/// <summary>
	/// With timerHours 24 and a refresh at 10:00, this runs until 10:00 the next day. After that an
	/// unclaimed pen shows no timer or popup until the next refresh.
	/// </summary>
	public bool									TimerRunning => !PenClaimed && (DateTime.Now - cachedLastPenRefresh).TotalHours < timerHours;
	
	public bool									ShouldShowPopupOnStart => !PenClaimed && TimerRunning;
	/// <summary>
	/// The saved flag limits the focus popup to once per pen.
	/// </summary>
	public bool									ShouldShowPopupOnFocus => !CurrentPenPopupShown && !PenClaimed && TimerRunning;
	
	public DateTime LastPenRefresh
	{
		get => DateTime.Parse(PlayerPrefs.GetString("LastPenRefresh"), CultureInfo.InvariantCulture);
		set
		{
			cachedLastPenRefresh = value;
			// Stored as local-time text in the invariant culture, so any device language reads it.
			PlayerPrefs.SetString("LastPenRefresh", value.ToString(CultureInfo.InvariantCulture));
		}
	}
	public DateTime NextPenRefresh
	{
		get => DateTime.Parse(PlayerPrefs.GetString("NextPenRefresh"), CultureInfo.InvariantCulture);
		set
		{
			cachedNextPenRefresh = value;
			PlayerPrefs.SetString("NextPenRefresh", value.ToString(CultureInfo.InvariantCulture));
		}
	}
	/// <summary>
	/// Stored as the pen's nameId cast to int, with -1 meaning none. Each read looks the pen up
	/// again.
	/// </summary>
	public static Pencil CurrentFreePen
	{
		get
		{
			var code = PlayerPrefs.GetInt("CurrentFreePenCode", -1);
			if (code == -1)
			{
				return null;
			}
			else
			{
				return DWTD4.Game.PencilLookup[( LocIDs )code];
			}
		}
		set => PlayerPrefs.SetInt("CurrentFreePenCode", value == null ? -1 : ( int )value.nameId);
	}
	public static bool CurrentPenPopupShown 
	{ 
		get => PlayerPrefs.GetInt("CurrentPenPopupShown", 0) == 1; 
		set => PlayerPrefs.SetInt("CurrentPenPopupShown", value ? 1 : 0); 
	}

	void Awake()
	{
		Inst = this;
	}

	void Start()
	{
		// Only on first run, when no refresh time has been saved yet.
		if (!PlayerPrefs.HasKey("LastPenRefresh"))
		{
			LastPenRefresh = DateTime.Now;
			NextPenRefresh = DateTime.Now.AddDays(refreshDays);

			CurrentFreePen = FindNewFreePen();

			CurrentPenPopupShown = false;
		}

		cachedLastPenRefresh = LastPenRefresh;
		cachedNextPenRefresh = NextPenRefresh;
	}

	void Update()
	{
		CheckForNewPen();

		if (TimerRunning)
		{
			// Remaining time is the last refresh plus timerHours minus now.
			UiHookup<TimeField.DataField, Text, TimeSpan>.UpdateUiElement(TimeField.DataField.FreePenTimer, cachedLastPenRefresh.AddHours(timerHours) - DateTime.Now);
		}
	}

	internal DateTime GetNextNotificationTime(int notificationIndex)
	{
		// With refreshDays 7, index 0 gives 7 days after the last refresh and index 1 gives 14
		// days.
		return LastPenRefresh.AddDays((notificationIndex + 1) * refreshDays);
	}

	public void CheckForNewPen()
	{
		if (DateTime.Now > cachedNextPenRefresh)
		{
			// The new period starts from now, not from the missed refresh time. A device left
			// closed for several periods gets only one new pen.
			LastPenRefresh = DateTime.Now;
			NextPenRefresh = DateTime.Now.AddDays(refreshDays);

			CurrentFreePen = FindNewFreePen();

			CurrentPenPopupShown = false;
		}
	}

	public Pencil FindNewFreePen()
	{
		// Read before any change, so the same pen is not offered twice in a row.
		var prevPen = CurrentFreePen;

		// Shuffled so the first match in each pass is random.
		var allPens = EdUtils.Shuffle(new List<Pencil>(DWTD4.Game.PencilLookup.Values));
		var outReachPencils = new HashSet<LocIDs>();
		for ( int i = 0; i < Store.Inst.fppPencilCodes.Length; i++ )
		{
			outReachPencils.Add(Store.Inst.fppPencilCodes[i]);
		}
		for ( int i = 0; i < Store.Inst.s2pPencilCodes.Length; i++ )
		{
			outReachPencils.Add(Store.Inst.s2pPencilCodes[i]);
		}
		for ( int i = 0; i < Store.Inst.s3pPencilCodes.Length; i++ )
		{
			outReachPencils.Add(Store.Inst.s3pPencilCodes[i]);
		}

		// find a pen that is locked and is rare, try to prioritize non out-reach pencils
		for ( int i = 0; i < allPens.Count; i++ )
		{
			// First pass: locked pens that are not Newbie rarity and not in the three store code
			// lists.
			if (prevPen != allPens[i] && !allPens[i].Unlocked && allPens[i].rarity != StoreItemRarity.Newbie && !outReachPencils.Contains(allPens[i].nameId))
			{
				return allPens[i];
			}
		}

		// try again, this time with newbie pencils
		for ( int i = 0; i < allPens.Count; i++ )
		{
			if ( prevPen != allPens[i] && !allPens[i].Unlocked && allPens[i].rarity == StoreItemRarity.Newbie && !outReachPencils.Contains(allPens[i].nameId))
			{
				return allPens[i];
			}
		}

		// If we're somehow still not returning something here, return the previous pen then
		if (prevPen != null && !prevPen.Unlocked)
		{
			return prevPen;
		}

		return null;
	}

	internal void ClaimFreePen()
	{
		// Unlocking makes PenClaimed true, which stops the timer.
		CurrentFreePen.Unlocked = true;
		DWTD4.Game.Inst.CurrentPencilId = CurrentFreePen.nameId;
		DrawingManager.Inst.SpawnPencil(DWTD4.Game.Inst.CurrentPencilPrefab);
	}

	void OnApplicationFocus(bool focus)
	{
		if (focus && PlayerPrefs.HasKey("LastPenRefresh"))
		{
			cachedLastPenRefresh = LastPenRefresh;
			cachedNextPenRefresh = NextPenRefresh;

			// No popup in the first second after level load or while the main menu is shown.
			// Setting the flag stops later focus gains from showing it again for this pen.
			if (Time.timeSinceLevelLoad > 1 && !PanelManager.Instance.IsScreenEnabled(PanelID.MainMenu) && ShouldShowPopupOnFocus)
			{
				PanelManager.Instance.popupController.PopupOrQueue(PopupWindowContainer.PopupIDs.FreePen);
				CurrentPenPopupShown = true;
			}
		}
	}
}
