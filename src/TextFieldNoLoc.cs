/*
 * Sets raw string text on a Text component. It reuses TextField's keys, but as a different generic
 * closure it has its own static event tables, so TextField updates never reach it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFieldNoLoc : UiHookup<TextField.DataField, Text, string>
{
    public TextField.DataField type;
    private Text uiText;

    public static void InitValues()
    {
    }

    private void OnEnable()
    {
        if (!uiText)
        {
            uiText = GetComponent<Text>();
            RegisterDisplayField(this, uiText, type);
        }
    }

    public override void UpdateField(string _string)
    {
        uiText.text = _string;
    }

    public override void HideField()
    {
        uiText.gameObject.SetActive(false);
    }

    public override void ShowField()
    {
        uiText.gameObject.SetActive(true);
    }
}
