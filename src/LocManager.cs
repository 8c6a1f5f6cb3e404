using UnityEngine;

/// <summary>
/// The game's strings: line N of Resources/Strings (counted from 1) is the string of LocIDs value N.
/// </summary>
public class LocManager : MonoBehaviour
{
    public static LocManager instance { get; private set; }

    private string[] lines;

    void Awake()
    {
        instance = this;
        lines = Resources.Load<TextAsset>("Strings").text.Replace("\r", "").Split('\n');
    }

    public string Get(LocIDs id)
    {
        return Get((int)id);
    }

    public string Get(int lineNo)
    {
        return lines[lineNo - 1];
    }

    /// <summary>
    /// A string not localised yet: shown as it is.
    /// </summary>
    public string GetLater(string text)
    {
        return text;
    }
}
