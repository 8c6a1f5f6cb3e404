/*
 * Season carousel button. Its title, coming-soon and play-button arrays hold alternating pairs:
 * the season index's parity picks which elements show, and the animation goes in the lower holder
 * for even seasons and the upper holder for odd ones. Init shows a real season and SetComingSoon
 * shows a placeholder that makes BtnSelect ignore taps. Pressing the centred season opens the
 * sketchbook screen if the season is unlocked, or the level screen with an unlock popup if not.
 */
using DWTD4;
using UnityEngine;

public class UI_SeasonButton : MonoBehaviour
{
    public UILocLabelText[] titleText;
    public GameObject[] comingSoonText;
    public GameObject[] playButtons;

	public float animScale;
	public Transform upperAnimHolder;
	public Transform lowerAnimHolder;
	public GameObject comingSoonAnim;

    public GameObject CurrentAnim { get; private set; }

	int currentIndex;
	bool comingSoonDisplay;

    #region Public methods
	internal void Init(int index)
	{
        comingSoonDisplay = false;

        currentIndex = index;

        for (int i = 0; i < titleText.Length; i++)
        {
            // E.g. season index 3 is odd, so titleText[1] and [3] show, each labelled "4".
            bool active = i % 2 == index % 2;
            titleText[i].gameObject.SetActive(active);
            if (active)
            {
                titleText[i].SetSubstituteStrings(new string[] { (index + 1).ToString()}, true);
                titleText[i].textLabel.color = Game.Inst.seasonDefinitions[index].menuTitleColor;
            }
        }

        for (int i = 0; i < comingSoonText.Length; i++)
        {
            comingSoonText[i].SetActive(false);
        }

        for (int i = 0; i < playButtons.Length; i++)
        {
            playButtons[i].SetActive(i % 2 == index % 2);
        }

		// Created only once per button; a later Init with another index keeps the existing
		// animation.
		if (!CurrentAnim)
		{
			CurrentAnim = Instantiate(Game.Inst.seasonDefinitions[index].menuAnim, index % 2 == 0 ? lowerAnimHolder : upperAnimHolder);
			CurrentAnim.transform.localScale = Vector3.one * animScale;
		}
	}

	public void BtnSelect()
	{
		if(comingSoonDisplay)
		{
			return;
		}

		// Tapping a season beside the current one moves the carousel one step instead of opening
		// it.
		if(currentIndex < Game.CurrentSeasonIndex)
		{
			PNL_SeasonSelect.Inst.BtnPrev();
		}
		else if(currentIndex > Game.CurrentSeasonIndex)
		{
			PNL_SeasonSelect.Inst.BtnNext();
		}
		else
		{
        	if(Game.Inst.seasonDefinitions[currentIndex].Unlocked)
	        {
				PanelManager.Instance.SwitchToScreen(PanelID.SeasonSelect, PanelID.SketchbookSelect);
            }
	        else
	        {
		        PanelManager.Instance.SwitchToScreen(PanelID.SeasonSelect, PanelID.LevelSelect);
	            // A locked season opens level select at the next incomplete level and queues the
	            // season-unlock popup.
	            PNL_LevelSelect.Inst.GoToNextIncomplete();
                PanelManager.Instance.popupController.PopupOrQueue(PopupWindowContainer.PopupIDs.SeasonUnlock);
	        }
        }
	}

	internal void SetComingSoon(int index)
	{
        // Makes BtnSelect ignore taps until Init runs again.
        comingSoonDisplay = true;

		for (int i = 0; i < comingSoonText.Length; i++)
        {
            comingSoonText[i].SetActive(i % 2 == index % 2);
        }

         for (int i = 0; i < titleText.Length; i++)
        {
            titleText[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < playButtons.Length; i++)
        {
            playButtons[i].SetActive(false);
        }

		if (!CurrentAnim)
		{
			CurrentAnim = Instantiate(comingSoonAnim, index % 2 == 0 ? lowerAnimHolder : upperAnimHolder);
			CurrentAnim.transform.localScale = Vector3.one * animScale;
		}
	}
    #endregion
}
