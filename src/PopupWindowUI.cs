/*
 * Shows one popup window at a time. PopupOrQueue shows the info at once when no popup is current
 * and queues it otherwise. Closing, by confirm or cancel, hides the current window, then shows the
 * next queued info or, with the queue empty, deactivates this object. Windows are picked from
 * popups by the info's windowId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one popup window at a time and queues the rest. Its object is active only while a popup
/// shows.
/// </summary>
public class PopupWindowUI : MonoBehaviour
{
    public PopupWindowContainer[] popups;
    public PNL_Popups popupPanel;

    private Queue<PopupMessageBase.PopupInfo> queue = new Queue<PopupMessageBase.PopupInfo>();
    private PopupMessageBase.PopupInfo current;

    public void PopupOrQueue(PopupWindowContainer.PopupIDs id)
    {
        PopupOrQueue(new PopupMessageBase.PopupInfo(LocIDs.None, null, LocIDs.None, null, id, null, null, null, null));
    }

    public void PopupOrQueue(PopupMessageBase.PopupInfo info)
    {
        if (current != null)
            queue.Enqueue(info);
        else
            Show(info);
    }

    public void PopupConfirmed()
    {
        Close();
    }

    public void PopupCancelled()
    {
        // Read before Close, which clears current and may already show the next queued popup, so
        // the cancel action runs after that one is up.
        var onCancel = current.onCancel;
        Close();
        onCancel?.Invoke();
    }

    void Show(PopupMessageBase.PopupInfo info)
    {
        current = info;
        gameObject.SetActive(true);
        var window = GetWindow(info.windowId);
        if (window is PopupMessageBase message)
            message.Show(info);
        window.gameObject.SetActive(true);
    }

    void Close()
    {
        GetWindow(current.windowId).gameObject.SetActive(false);
        current = null;
        if (queue.Count > 0)
            Show(queue.Dequeue());
        else
            gameObject.SetActive(false);
    }

    PopupWindowContainer GetWindow(PopupWindowContainer.PopupIDs id)
    {
        return Array.Find(popups, p => p.id == id);
    }
}
