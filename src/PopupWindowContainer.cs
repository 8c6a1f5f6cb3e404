using UnityEngine;

/// <summary>
/// A popup window; PopupWindowUI shows it by its id.
/// </summary>
public class PopupWindowContainer : MonoBehaviour
{
    public enum PopupIDs
    {
        Default,
        SeasonUnlock,
        Quit,
        WhatsNew,
        FreePen,
        SketchbookLocked,
        FreeHints,
        NoCoins,
        FTUEDrawIn
    }

    public PopupIDs id;
}
