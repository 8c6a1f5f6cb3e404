/*
 * Snaps a scrolling strip of buttons so one child lines up with the holder's zero offset on the
 * scroll axis. Refresh stores the children of buttonHolder and the callbacks, then runs the
 * end-of-drag path to snap to the start index. While Moving is true, Update tracks the nearest
 * active child and fires the deselect and select callbacks when it changes. OnEndDrag waits until
 * the holder's speed drops to sliderStopSpeed, then SnapToIndex tweens the holder along snapCurve
 * and clears Moving. snapIe always holds the latest coroutine, so a new drag can stop either the
 * wait or the tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public ScrollRect buttonScroll;
    public RectTransform buttonHolder;
    public AnimationCurve snapCurve;
    public float snapTime = 0.5f;
    public float sliderStopSpeed = 200;

    bool initialised;

    /// <summary>
    /// Snapshot of buttonHolder's children taken in Refresh; children added later are not seen
    /// until Refresh runs again.
    /// </summary>
    private List<Transform> currentContents;
    private IEnumerator snapIe;
    private float lastSliderPos;

    private Action<int> onSelect;
    private Action<int> onDeselect;

    public bool Moving { get; private set; }
    private int closestIndex;

    public void Refresh(int _startAtIndex, Action<int> _onSelect, Action<int> _onDeselect = null)
    {
        onSelect = _onSelect;
        onDeselect = _onDeselect;

        currentContents = new List<Transform>();
        for (int c = 0; c < buttonHolder.childCount; c++)
        {
            currentContents.Add(buttonHolder.GetChild(c));
        }

        initialised = true;

        closestIndex = _startAtIndex;
        // Reuses the end-of-drag path with closestIndex preset, so the first snap waits for the
        // holder to settle just like a released drag.
        OnEndDrag(null);
    }

    void Update()
    {
        if (Moving)
        {
            int previousClosestIndex = closestIndex;

            float minDist = Mathf.Infinity;

            for (int c = 0; c < currentContents.Count; c++)
            {
                float buttonPos = buttonScroll.horizontal ? currentContents[c].transform.AsRecTransform().anchoredPosition.x : currentContents[c].transform.AsRecTransform().anchoredPosition.y;
                // A child is nearest when its position cancels the holder offset, e.g. child x=300
                // with holder x=-280 gives a distance of 20.
                float dist = buttonScroll.horizontal ? Mathf.Abs(buttonPos + buttonHolder.anchoredPosition.x) : Mathf.Abs(buttonPos + buttonHolder.anchoredPosition.y);

                // Inactive children are skipped but keep their list index, so callback indices
                // always match child order.
                if (currentContents[c].gameObject.activeSelf)
                {
                    if (dist < minDist)
                    {
                        minDist = dist;
                        closestIndex = c;
                    }
                }
            }

            // Callbacks fire only when the nearest child changes, so the tick sound plays once per
            // crossing.
            if (previousClosestIndex != closestIndex)
            {
                onDeselect?.Invoke(previousClosestIndex);

                onSelect?.Invoke(closestIndex);
                AudioController.Play("UI_Tick");
            }
        }
    }

    public void OnBeginDrag(PointerEventData data)
    {
        if (!initialised)
        {
            return;
        }

        if (snapIe != null)
        {
            StopCoroutine(snapIe);
            // SnapToIndex turns inertia off, so a drag that interrupts a snap turns it back on.
            buttonScroll.inertia = true;
        }

        Moving = true;
    }

    public void OnEndDrag(PointerEventData data)
    {
        if (!initialised)
        {
            return;
        }

        // Makes the first speed estimate infinite, so the holder can't count as stopped before a
        // real previous position is recorded.
        lastSliderPos = Mathf.NegativeInfinity;

        StartCoroutine(snapIe = EdUtils.RepeatTilCondition(
            () => Mathf.Abs(((buttonScroll.horizontal ? buttonHolder.anchoredPosition.x : buttonHolder.anchoredPosition.y) - lastSliderPos) / Time.deltaTime) <= sliderStopSpeed,
            () => lastSliderPos = buttonScroll.horizontal ? buttonHolder.anchoredPosition.x : buttonHolder.anchoredPosition.y,
            () => SnapToIndex(closestIndex)));
    }

    public void SnapToIndex(int _index, bool _immediate = false)
    {
        buttonScroll.inertia = false;

        Vector2 origPos = buttonHolder.anchoredPosition;
        Vector2 targetPos;

        if (buttonScroll.horizontal)
        {
            // The holder moves opposite to the child, e.g. a child at x=300 gives a holder target
            // of x=-300.
            targetPos = buttonHolder.anchoredPosition.SetX(-((RectTransform)currentContents[_index].transform).anchoredPosition.x);
        }
        else
        {
            targetPos = buttonHolder.anchoredPosition.SetY(-((RectTransform)currentContents[_index].transform).anchoredPosition.y);
        }

        // _immediate passes a zero duration.
        StartCoroutine(snapIe = EdUtils.TimerLoop(_immediate ? 0 : snapTime, t =>
        {
            buttonHolder.anchoredPosition = Vector2.Lerp(origPos, targetPos, snapCurve.Evaluate(t));
        },
        () =>
        {
            closestIndex = _index;
            buttonHolder.anchoredPosition = targetPos;
            Moving = false;

            onSelect?.Invoke(_index);
        }));
    }
}
