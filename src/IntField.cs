/*
 * Shows an integer count for its key in a Text with prefix and suffix, abbreviating large values.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntField : UiHookup<IntField.DataField, Text, int>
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

    public override void UpdateField(int data)
    {
        // For example, 1234567 gives 1.23M, 25000 gives 25.00k and 9999 gives 9,999. 999999 rounds
        // to 1,000.00k, and the separators follow the current culture.
        if(data >= 1000000)
        {
            fieldText.text = prefix + ((data / 1000000f).ToString("N2")) + "M" + suffix;
            return;
        }
        if (data >= 10000)
        {
            fieldText.text = prefix + ((data / 1000f).ToString("N2")) + "k" + suffix;
            return;
        }
        fieldText.text = prefix + data.ToString("N0") + suffix;
    }

    public override void HideField()
    {
        // Unlike the other fields, hide and show here do nothing when no Text has been cached yet.
        if(fieldText)
        {
            fieldText.gameObject.SetActive(false);
        }
    }

    public override void ShowField()
    {
        if (fieldText)
        {
            fieldText.gameObject.SetActive(true);
        }
    }

    public enum DataField
    {
        TotalCoins,
        HintsAvailable
    }
}
