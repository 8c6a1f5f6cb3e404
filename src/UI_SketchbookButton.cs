/*
 * Fills one sketchbook card from the current season's definitions and shrinks it as it moves away
 * from x = 0. It also turns a tap into either a carousel step or entry into that sketchbook.
 * SetFields must run before any tap, since BtnSelect compares the index it stores with the game's
 * current sketchbook index.
 */
using DWTD4;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attach to the "SketchbookButton.prefab".
/// </summary>
public class UI_SketchbookButton : MonoBehaviour
{
	public Animator anim;
	public Transform scaleTransform;
	public Image chapterImage;
	public Image bgImage;
	public Image shadowImage;
	public Image frameImage;
	public Text[] levelTexts;
	public Text starsEarnedText;
	public Text starsRequredText;
	public GameObject[] enableWhenLocked;
	public GameObject[] disableWhenLocked;
	public GameObject comingSoonState;

	public Transform scalingTransform;
	[Header("Scaling")]
	public float minScale = 0.75f;
	public float minScaleDistance = 400f;

	int sketchbookIndex;

	public void SetFields(int index)
	{
		SketchbookDefinition sketchbookDefinition = Game.Inst.CurrentSketchbookDefinitions[index];

		// Numbers levels continuously across sketchbooks. With earlier books of 10 and 12 levels
		// and this one of 8, the label reads 23-30.
		int start = 0;
		for (int i = 0; i < index; i++)
			start += Game.Inst.CurrentSketchbookDefinitions[i].levelPaths.Count;

		chapterImage.sprite = sketchbookDefinition.sprite;
		for (int i = 0; i < levelTexts.Length; i++)
			levelTexts[i].text = $"{start + 1}-{start + sketchbookDefinition.levelPaths.Count}";
		// The maximum shown is three stars per level.
		starsEarnedText.text = $"{sketchbookDefinition.StarsEarned}/{sketchbookDefinition.levelPaths.Count * 3}";
		starsRequredText.text = $"{sketchbookDefinition.starsRequired}";
		bgImage.color = sketchbookDefinition.bgColor;
		shadowImage.color = sketchbookDefinition.shadowColor;
		frameImage.color = sketchbookDefinition.frameColor;

		// The card shows as unlocked only when the season's entry for this index is set and its
		// unlock has already been shown. Otherwise the Locked animation plays from its first
		// frame.
		bool unlocked = Game.Inst.CurrentSeason.sketchbookDefinitions[index] && Game.Inst.GetSketchbookUnlockShown(Game.CurrentSeasonIndex, index);
		// Tacky way of achieving a delicate effect
		anim.Play(unlocked ? "Unlocked" : "Locked", 0, 0f);

		comingSoonState.SetActive(false);
		sketchbookIndex = index;
	}

	void Update()
	{
		// Lerp clamps its factor, so the scale falls from 1 at x = 0 to minScale at
		// minScaleDistance and stays there. With the defaults, x = 200 gives 0.875.
		scaleTransform.localScale = Vector3.one * Mathf.Lerp(1, minScale, Mathf.Abs(transform.position.x) / minScaleDistance);
	}

	public void BtnSelect()
	{
		if (!PNL_SketchbookSelect.Inst.scroll.buttonScroll.enabled || comingSoonState.activeSelf)
			return;

		// Tapping a neighbouring card only scrolls one step toward it; only the current card opens
		// anything.
		if (sketchbookIndex < Game.Inst.CurrentSketchbookIndex)
			PNL_SketchbookSelect.Inst.BtnPrev();
		else if (sketchbookIndex > Game.Inst.CurrentSketchbookIndex)
			PNL_SketchbookSelect.Inst.BtnNext();
		else
		{
			if (Game.Inst.CurrentSketchbook.Unlocked)
			{
				PanelManager.Instance.SwitchToScreen(PanelID.SketchbookSelect, PanelID.LevelSelect);
				PNL_LevelSelect.Inst.GoToNextIncomplete();
			}
			else
			{

                PanelManager.Instance.popupController.PopupOrQueue(PopupWindowContainer.PopupIDs.SketchbookLocked);
                // Stars still needed is the required count minus the player's current total, set
                // after the popup is shown or queued.
                PanelManager.Instance.popupController.popupPanel.SetStarsNeeded(Game.Inst.CurrentSketchbookDefinitions[sketchbookIndex].starsRequired - Game.CurrentTotalStars);
			}
		}
	}
}
