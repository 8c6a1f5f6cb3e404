/*
 * Shows a float value for its key in a Text, wrapped in the configured prefix and suffix; it
 * registers on the first enable that finds no cached Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatField : UiHookup<FloatField.DataField, Text, float>
{
    public DataField type;
    [TextArea(3, 20)]
    public string prefix;
    [TextArea(3, 20)]
    public string suffix;
    private Text fieldText;

    public static void InitValues()
    {
    }

    private void OnEnable()
    {
        if (!fieldText)
        {
            fieldText = GetComponent<Text>();
            RegisterDisplayField(this, fieldText, type);
        }
    }

    public override void UpdateField(float data)
    {
        // The float uses its default ToString, so the decimal separator follows the current
        // culture.
        fieldText.text = prefix + data + suffix;
    }

    public override void HideField()
    {
        fieldText.gameObject.SetActive(false);
    }

    public override void ShowField()
    {
        fieldText.gameObject.SetActive(true);
    }

    public enum DataField
    {
        SelectedCharMulti,
        SelectedBoatMulti
    }
}
