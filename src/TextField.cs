/*
 * Drives a localised label from a LocIDs value sent for its key. RequireComponent guarantees the
 * UILocLabelText that OnEnable fetches and registers.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UILocLabelText))]
public class TextField : UiHookup<TextField.DataField, UILocLabelText, LocIDs>
{
    public DataField type;
    private UILocLabelText uiLoctextlabel;

    public static void InitValues()
    {
    }

    private void OnEnable()
    {
        if (!uiLoctextlabel)
        {
            uiLoctextlabel = GetComponent<UILocLabelText>();
            RegisterDisplayField(this, uiLoctextlabel, type);
        }
    }

    public override void UpdateField(LocIDs _locId)
    {
        // None leaves the current text unchanged; any other value is passed on as its integer enum
        // value.
        if(_locId != LocIDs.None)
        {
            uiLoctextlabel.SetCSVLineNo((int)_locId);
        }
    }

    public override void HideField()
    {
        uiLoctextlabel.gameObject.SetActive(false);
    }

    public override void ShowField()
    {
        uiLoctextlabel.gameObject.SetActive(true);
    }

    public enum DataField
    {
        TotalStars
    }
}
