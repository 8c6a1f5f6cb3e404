using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the Text on its object with a line of the strings file, with {0}, {1}... replaced by
/// the substitute strings.
/// </summary>
[RequireComponent(typeof(Text))]
public class UILocLabelText : MonoBehaviour
{
    public int csvLineNo;
    // False leaves the text as it is set, untranslated.
    public bool isTranslated = true;

    private string[] substituteStrings;

    public Text textLabel => GetComponent<Text>();

    void OnEnable()
    {
        UpdateText();
    }

    public void SetCSVLineNo(int lineNo)
    {
        csvLineNo = lineNo;
        UpdateText();
    }

    /// <summary>
    /// An inactive label takes the new text when it is enabled, unless updateNow.
    /// </summary>
    public void SetSubstituteStrings(string[] strings, bool updateNow = false)
    {
        substituteStrings = strings;
        if (updateNow || isActiveAndEnabled)
            UpdateText();
    }

    void UpdateText()
    {
        // Line 0 (LocIDs.None) leaves the text unchanged.
        if (!isTranslated || csvLineNo == 0)
            return;

        string text = LocManager.instance.Get(csvLineNo);
        for (int i = 0; substituteStrings != null && i < substituteStrings.Length; i++)
            text = text.Replace("{" + i + "}", substituteStrings[i]);
        textLabel.text = text;
    }
}
