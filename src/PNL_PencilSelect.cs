/*
 * Runs the pencil picker panel: a snapping scroll row of pencil buttons, the equip, coin and
 * ad-unlock buttons for the centred pencil, and a looping preview in which a pooled copy of that
 * pencil draws curved strokes. On enable the panel waits for Game.Inst, builds the buttons and
 * hands SetActivePencil to the scroll as its selection callback. Each selection refreshes the
 * buttons and calls SpawnPencil, which clears the old preview and starts DrawingCr. DrawingCr
 * moves the pencil along Bezier curves and sets DrawingManager.PreviewLinePhase around each
 * stroke, capping the kept lines at numLines.
 */
using DWTD4;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PNL_PencilSelect : MonoBehaviour
{
	public static PNL_PencilSelect Inst { get; private set; }
	public Pencil PencilInstance { get; private set; }
	public Pencil SelectedPencil => currentButtons[currentIndex].pencil;
	public DrawnLine SelectedPencilLine
		=> currentButtons[currentIndex].pencil.linePrefab ? currentButtons[currentIndex].pencil.linePrefab : DrawingManager.Inst.defaultLinePrefab;

	public ScrollSnap scroll;
	public UI_PencilButton pencilButtonPrefab;
	public RectTransform buttonHolder;
	public GridLayoutGroup gridLayout;
	public UILocLabelText nameText;
	public GameObject[] rarityBanners;
	public Image bgImage;
	public Sprite lightBgSprite;
	public Sprite darkBgSprite;

	public GameObject equippedButton;
	public GameObject equipButton;
	public GameObject buyCoinsButton;
	public GameObject watchAdsButton;
	public GameObject buyIapButton;
	public GameObject adCostObject;

	public Text textCoinPrice;
	public Text textIapPrice;
	public Text adWatchRequirement;

	[Header("Drawing")]
	public Transform pencilHolder;
	public Vector3 drawingOffset;
	public Vector2 drawingSize;
	public float drawingRotationRandomisation;
	public float drawingMinSkewRandomisation;
	public float drawingMaxSkewRandomisation;
	public float drawingTime;
	public int numLines;

	/// <summary>
	/// Grows with the pencil list but never shrinks; index i matches Game.Inst.Pencils[i].
	/// </summary>
	List<UI_PencilButton> currentButtons = new List<UI_PencilButton>();

	/// <summary>
	/// -1 means no button is highlighted; OnDisable and SetActivePencil check it before
	/// un-highlighting.
	/// </summary>
	int currentIndex;

	Vector3[] curvePoints = new Vector3[4];
	IEnumerator drawingIe;

	void Awake() => Inst = this;

	void OnEnable()
	{
		equippedButton.SetActive(false);
		equipButton.SetActive(false);
		buyCoinsButton.SetActive(false);
		watchAdsButton.SetActive(false);
		DrawingManager.Inst.enabled = true;

		// UpdatePencils needs Game.Inst, so it runs only once that reference is non-null.
		StartCoroutine(EdUtils.WaitForCondition(() => Game.Inst, UpdatePencils));
	}

	void OnDisable()
	{
		StopAllCoroutines();
		if (PencilInstance && PencilInstance.InUse)
		{
			Pooling.Recycle(PencilInstance);
		}
		if (currentIndex != -1)
			currentButtons[currentIndex].highlighedObject.SetActive(false);
		DrawingManager.Inst.FinishDrawing(false, true, false);
		DrawingManager.Inst.DestroyLines();
		DrawingManager.PreviewLinePhase = DrawingManager.PreviewLinePhases.Inactive;

		DrawingManager.Inst.enabled = false;
	}

	public void UpdatePencils()
	{
		RefreshPencils();

		// Sizes the holder to fit every button, e.g. 5 cells of 200 with spacing 20 and padding
		// 10+10 give 1000 + 80 + 20 = 1100.
		float totalWidth = gridLayout.cellSize.x * currentButtons.Count
						 + gridLayout.spacing.x * (currentButtons.Count - 1)
						 + gridLayout.padding.left + gridLayout.padding.right;

		buttonHolder.sizeDelta = new Vector2(totalWidth, buttonHolder.rect.height);

		int currentPencilIndex = Game.Inst.CurrentPencilIndex;
		// With nothing bought, the scroll opens on the first free pencil; if none is free, the
		// saved index is kept.
		if (!Pencil.AtLeastOneBought)
		{
			for (int i = 0; i < currentButtons.Count; i++)
			{
				if (currentButtons[i].pencil.free)
				{
					currentPencilIndex = i;
					break;
				}
			}
		}

		// Reset so the callback from scroll.Refresh finds no earlier button to un-highlight.
		currentIndex = -1;
		scroll.Refresh(currentPencilIndex, SetActivePencil);
	}

	void RefreshPencils()
	{
		for (int i = 0; i < Game.Inst.Pencils.Count; i++)
		{
			// Adds a button only when the list is one short, so reopening the panel reuses the
			// existing buttons.
			if (i == currentButtons.Count)
			{
				currentButtons.Add(Instantiate(pencilButtonPrefab, buttonHolder));
			}
			currentButtons[i].Init(i);
		}
	}

	public void UpdateButtons()
	{
		Pencil pen = Game.Inst.Pencils[currentIndex];
		bool selected = Game.Inst.CurrentPencilIndex == currentIndex;

		nameText.SetCSVLineNo((int) pen.nameId);

		for (int i = 0; i < rarityBanners.Length; i++)
		{
			// The banner whose array index equals the rarity value is the only one shown.
			rarityBanners[i].SetActive(i == (int) pen.rarity);
		}

		equippedButton.SetActive(selected);
		equipButton.SetActive(!selected && pen.Unlocked);

		// Coin purchase is offered only for locked pencils priced in coins with no ad cost; free
		// pencils show the localized Free label in place of a price.
		bool showBuyCoins = !pen.Unlocked && pen.coinCost > 0 && pen.adCost == 0;
		buyCoinsButton.SetActive(showBuyCoins);
		if (showBuyCoins)
		{
			textCoinPrice.text = pen.free ? LocManager.instance.Get(LocIDs.Free) : pen.coinCost.ToString();
		}

		bool showWatchAds = !pen.Unlocked && pen.adCost > 0;
		watchAdsButton.SetActive(showWatchAds);

		adCostObject.SetActive(!pen.Unlocked && pen.adCost > 0);

		// Written even when hidden, e.g. 2 of 5 ads watched shows "2/5".
		adWatchRequirement.text = $"{pen.AdsWatched}/{pen.adCost}";

		RefreshPencils();
	}

	IEnumerator DrawingCr()
	{
		var firstLine = true;
		var dir = 1;

		var rot = 0f;
		var lastRot = 0f;

		while (enabled)
		{
			if (!PencilInstance)
			{
				yield return null;
				continue;
			}

			do
			{
				// Picks a diagonal (45, 135, 225 or 315) plus jitter, retrying until it is at
				// least 45 away from the last angle and from its opposite; after 45 this leaves
				// roughly 135 or 315.
				rot = 45 + 90 * UnityEngine.Random.Range(0, 4) + UnityEngine.Random.Range(-drawingRotationRandomisation, drawingRotationRandomisation);
			} while (Mathf.Abs(rot - lastRot) < 45 || Mathf.Abs(rot - (lastRot + 180) % 360) < 45);

			var skew = -UnityEngine.Random.Range(drawingMinSkewRandomisation, drawingMaxSkewRandomisation) * EdUtils.RandomSign;

			// The stroke runs across the oval from rot to rot+180, with control points near rot+90
			// and rot+270 pushed by the skew; flipping dir makes the next stroke bend the other
			// way.
			curvePoints[0] = GetPointOnOval(rot);
			curvePoints[1] = GetPointOnOval(rot + dir * 90 + skew);
			curvePoints[2] = GetPointOnOval(rot + dir * 270 + skew);
			curvePoints[3] = GetPointOnOval(rot + dir * 180);
			dir *= -1;

			PencilInstance.IsInactivePreviewPencil = true;
			var lastPos = PencilInstance.transform.position;
			// The first stroke gets a zero duration for this move to the start point; later
			// strokes spend drawingTime travelling there.
			yield return StartCoroutine(EdUtils.TimerLoop(firstLine ? 0 : drawingTime, t =>
			{
				PencilInstance.transform.position = Vector3.Lerp(lastPos, curvePoints[0], t);
			}));

			// Drops the oldest line, recycling it if still in use, so at most numLines stay on
			// screen.
			if (DrawingManager.Inst.LineInstances.Count == numLines)
			{
				if (DrawingManager.Inst.LineInstances[0].InUse) DrawingManager.Inst.LineInstances[0].Recycle();
				DrawingManager.Inst.LineInstances.RemoveAt(0);
			}

			PencilInstance.IsInactivePreviewPencil = false;

			// The pencil follows the curve between the Start and End phases.
			DrawingManager.PreviewLinePhase = DrawingManager.PreviewLinePhases.Start;
			yield return StartCoroutine(EdUtils.TimerLoop(drawingTime, t =>
			{
				PencilInstance.transform.position = EdUtils.GetBezierPoint(curvePoints, t);
			}));

			DrawingManager.PreviewLinePhase = DrawingManager.PreviewLinePhases.End;

			firstLine = false;
			lastRot = rot;
		}
	}

	public void SetActivePencil(int index)
	{
		// Avoid setting pencil before snap
		if (scroll.Moving)
			return;

		if (currentIndex != -1)
			currentButtons[currentIndex].highlighedObject.SetActive(false);

		currentIndex = index;
		currentButtons[currentIndex].highlighedObject.SetActive(true);

		UpdateButtons();

		SpawnPencil(currentButtons[currentIndex].pencil);
	}

	public void BtnNext()
	{
		// Clamped so Next on the last pencil and Prev on the first stay put.
		scroll.SnapToIndex(Mathf.Min(currentIndex + 1, Game.Inst.Pencils.Count - 1), false);
	}

	public void BtnPrev()
	{
		scroll.SnapToIndex(Mathf.Max(currentIndex - 1, 0), false);
	}

	public void BtnEquip()
	{
		// Equips by nameId, then respawns the in-game pencil from the newly current prefab.
		Game.Inst.CurrentPencilId = Game.Inst.Pencils[currentIndex].nameId;
		DrawingManager.Inst.SpawnPencil(Game.Inst.CurrentPencilPrefab);
		UpdateButtons();
		AudioController.Play("UI_Equip_Pencil");
	}

	public void BtnBuyCoins()
	{
		bool purchased = Game.Inst.Pencils[currentIndex].CoinPurchase();
		if (purchased)
		{
			UpdateButtons();
		}
	}

	public void BtnWatchAd()
	{
		// Only the success callback records the ad and refreshes; both callbacks unpause audio.
		AppicHub.ShowRewardVideo(
			() =>
			{
				AudioController.UnpauseAll(0f);
				AnalyticsManager.SendGameAnalyticEvent("PencilUnlockAd");
				Game.Inst.Pencils[currentIndex].AdWatched();
				UpdateButtons();
			},
			() =>
			{
				AudioController.UnpauseAll(0f);
			}
		);
	}

	public void BtnBuyIap()
	{
		UpdateButtons();
	}

	Vector3 GetPointOnOval(float rotation)
		=> drawingOffset + Vector3.Scale(EdUtils.Rotated(Vector2.up, rotation), drawingSize);

	public void SpawnPencil(Pencil prefab)
	{
		// Halts the running preview and clears its pencil and lines before spawning, so only one
		// preview pencil draws at a time.
		StopAllCoroutines();
		DrawingManager.PreviewLinePhase = DrawingManager.PreviewLinePhases.Inactive;
		if (PencilInstance && PencilInstance.InUse)
		{
			Pooling.Recycle(PencilInstance);
		}
		DrawingManager.Inst.FinishDrawing(false, true, false);
		DrawingManager.Inst.DestroyLines();

		PencilInstance = Pooling.Spawn(prefab.gameObject, pencilHolder) as Pencil;
		PencilInstance.Enable(false);
		PencilInstance.SetUi(true);
		PencilInstance.transform.localScale = Vector3.one * 200;
		PencilInstance.IsInactivePreviewPencil = true;
		// The pencil's darkPreviewBg flag selects the dark or light backdrop.
		bgImage.sprite = PencilInstance.darkPreviewBg ? darkBgSprite : lightBgSprite;

		StartCoroutine(drawingIe = DrawingCr());

	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		// 100 segments of 3.6 trace the whole 360-degree oval; the cyan lines join the current
		// curve's control points.
		for (int i = 0; i < 100; i++)
		{
			Gizmos.DrawLine(GetPointOnOval(i * 3.6f), GetPointOnOval((i + 1) * 3.6f));
		}

		Gizmos.color = Color.cyan;
		for (int i = 1; i < curvePoints.Length; i++)
		{
			Gizmos.DrawLine(curvePoints[i - 1], curvePoints[i]);
		}
	}
}
