using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup window that shows a message: a title, a body and buttons, all by LocIDs.
/// </summary>
public class PopupMessageBase : PopupWindowContainer
{
    public UILocLabelText titleText;
    public UILocLabelText bodyText;
    // Each button object holds a UILocLabelText for its caption; its onClick calls BtnOption(i).
    public GameObject[] buttons;
    public Image image;

    private PopupInfo info;

    public void Show(PopupInfo popupInfo)
    {
        info = popupInfo;
        SetLabel(titleText, info.titleId, info.titleSubstitutes);
        SetLabel(bodyText, info.bodyId, info.bodySubstitutes);
        for (int i = 0; i < buttons.Length; i++)
        {
            bool used = info.buttonIds != null && i < info.buttonIds.Length;
            buttons[i].SetActive(used);
            if (used)
                buttons[i].GetComponentInChildren<UILocLabelText>(true).SetCSVLineNo((int)info.buttonIds[i]);
        }
        image.gameObject.SetActive(info.image != null);
        image.sprite = info.image;
    }

    public void BtnOption(int index)
    {
        var actions = info.buttonActions;
        PanelManager.Instance.popupController.PopupConfirmed();
        actions?[index]?.Invoke();
    }

    static void SetLabel(UILocLabelText label, LocIDs id, string[] substitutes)
    {
        label.SetSubstituteStrings(substitutes);
        label.SetCSVLineNo((int)id);
    }

    /// <summary>
    /// What a popup shows; the null parts are left out.
    /// </summary>
    public class PopupInfo
    {
        public LocIDs titleId;
        public string[] titleSubstitutes;
        public LocIDs bodyId;
        public LocIDs[] buttonIds;
        public PopupIDs windowId;
        public string[] bodySubstitutes;
        // One per button, run after the popup closes.
        public Action[] buttonActions;
        public Action onCancel;
        public Sprite image;

        public PopupInfo(LocIDs titleId, string[] titleSubstitutes, LocIDs bodyId, LocIDs[] buttonIds, PopupIDs windowId,
            string[] bodySubstitutes, Action[] buttonActions, Action onCancel, Sprite image)
        {
            this.titleId = titleId;
            this.titleSubstitutes = titleSubstitutes;
            this.bodyId = bodyId;
            this.buttonIds = buttonIds;
            this.windowId = windowId;
            this.bodySubstitutes = bodySubstitutes;
            this.buttonActions = buttonActions;
            this.onCancel = onCancel;
            this.image = image;
        }
    }
}
