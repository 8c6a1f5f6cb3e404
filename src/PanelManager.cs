using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows and hides the screens and keeps the history of the screens that have a NavMenuPanel.
/// Screens without one (the nav bar, the currency bar) are overlays: shown and hidden only.
/// </summary>
public class PanelManager : MonoBehaviour
{
    public static PanelManager Instance { get; private set; }

    public Panel[] panels;
    public PopupWindowUI popupController;
    public Camera uiCamera;

    // Oldest first; the last one is on top. A screen left by SwitchToScreen stays in it, hidden,
    // as the way back.
    private List<PanelID> history = new List<PanelID>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The screens shown at launch start the history, in panel order.
        for (int i = 0; i < panels.Length; i++)
        {
            if (panels[i].gameObject.activeSelf && HasNavMenu((PanelID)i) && !history.Contains((PanelID)i))
                history.Add((PanelID)i);
        }
        if (history.Count > 0)
            OnTop(PeekLastScreen());
    }

    public bool IsScreenEnabled(PanelID id)
    {
        return panels[(int)id].gameObject.activeSelf;
    }

    // Screens have no transitions of their own here, so the animated and the instant versions
    // are the same.
    public void EnableScreen(PanelID id)
    {
        Show(id);
    }

    public void EnableScreenInstant(PanelID id)
    {
        Show(id);
    }

    public void DisableScreen(PanelID id)
    {
        Hide(id);
    }

    public void DisableScreenInstant(PanelID id)
    {
        Hide(id);
    }

    public void SwitchToScreen(PanelID from, PanelID to)
    {
        panels[(int)from].gameObject.SetActive(false);
        // The screens opened over the one left (the chooser over game select) close with it.
        for (int at = history.IndexOf(from); at >= 0 && history.Count > at + 1; history.RemoveAt(history.Count - 1))
            panels[(int)PeekLastScreen()].gameObject.SetActive(false);
        panels[(int)to].gameObject.SetActive(true);
        if (!HasNavMenu(to))
            return;

        // Going to a screen already in the history goes back to it: what was above it is dropped.
        int index = history.IndexOf(to);
        if (index >= 0)
            history.RemoveRange(index + 1, history.Count - index - 1);
        else
            history.Add(to);
        OnTop(to);
    }

    public PanelID PeekLastScreen()
    {
        return history[history.Count - 1];
    }

    public void NavigateBack()
    {
        if (history.Count < 2)
            return;

        panels[(int)PeekLastScreen()].gameObject.SetActive(false);
        history.RemoveAt(history.Count - 1);
        // A round's screens are no way back once its level is gone.
        while (history.Count > 1 && IsRoundScreen(PeekLastScreen()) && !DWTD4.Game.Inst.CurrentLevelSegment)
            history.RemoveAt(history.Count - 1);

        var back = PeekLastScreen();
        panels[(int)back].gameObject.SetActive(true);
        OnTop(back);
    }

    void Show(PanelID id)
    {
        panels[(int)id].gameObject.SetActive(true);
        if (!HasNavMenu(id))
            return;

        history.Remove(id);
        history.Add(id);
        OnTop(id);
    }

    void Hide(PanelID id)
    {
        panels[(int)id].gameObject.SetActive(false);
        int index = history.IndexOf(id);
        if (index < 0)
            return;

        history.RemoveAt(index);
        // The screen below is on top again, if it is still shown.
        if (index == history.Count && history.Count > 0 && IsScreenEnabled(PeekLastScreen()))
            OnTop(PeekLastScreen());
    }

    void OnTop(PanelID id)
    {
        // The nav bar may not have woken yet at launch.
        var menu = GetNavMenu(id);
        if (PNL_Nav.Inst)
            PNL_Nav.Inst.Show(menu);
        // A screen with a way back or home brings the nav bar back where a minigame hid it.
        if (menu.showBackButton || menu.showHomeButton)
            panels[(int)PanelID.Nav].gameObject.SetActive(true);
        AnalyticsManager.SendScreenVisitEvent(id);
    }

    NavMenuPanel GetNavMenu(PanelID id)
    {
        return panels[(int)id].GetComponentInChildren<NavMenuPanel>(true);
    }

    bool HasNavMenu(PanelID id)
    {
        return GetNavMenu(id) != null;
    }

    static bool IsRoundScreen(PanelID id)
    {
        return id == PanelID.HUD || id == PanelID.EOR || id == PanelID.Scratchie;
    }
}
