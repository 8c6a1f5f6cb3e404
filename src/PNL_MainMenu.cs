/*
 * Handles the main menu's tap to play. A player with no stars on the first level goes straight
 * into that level through quick play. Everyone else sees at most one popup, either what's new or
 * free pen, and then moves to the game select screen. The popup choice is kept in PlayerPrefs
 * between sessions.
 */
using DWTD4;
using UnityEngine;

public class PNL_MainMenu : MonoBehaviour
{
    public static PNL_MainMenu Inst { get; private set; }

    public static int SeasonPopupShown
    {
        // Values are stored in PlayerPrefs and read as 1 when never set.
        get { return PlayerPrefs.GetInt("SeasonPopupShown", 1); }
        set { PlayerPrefs.SetInt("SeasonPopupShown", value); }
    }

    public static int WhatsNewShown
    {
        get { return PlayerPrefs.GetInt("WhatsNewShown", 1); }
        set { PlayerPrefs.SetInt("WhatsNewShown", value); }
    }

    public int whatsNewVersion;

    void Awake()
    {
        Inst = this;
    }

    public void OnEnable()
    {
        AudioController.Play("Anim_Splash");
    }

    public void BtnTapToPlay()
    {
        AnalyticsManager.CheckFirstInteraction();
        AdManager.SetBannerShown(true);
        if (Game.Inst.GetStarRating(0, 0, 0) == 0)
        {
            PanelManager.Instance.SwitchToScreen(PanelID.MainMenu, PanelID.HUD);
            Game.Inst.StartQuickPlay(0, 0, 0);
            AudioController.Play("UI_LevelStart");
        }
        else
        {
            // The what's-new popup shows once per whatsNewVersion value; the free pen popup is
            // checked only when it doesn't show.
            if (SeasonPopupShown != whatsNewVersion)
            {
                PanelManager.Instance.popupController.PopupOrQueue(PopupWindowContainer.PopupIDs.WhatsNew);
                SeasonPopupShown = whatsNewVersion;
            }
            else if (FreePens.Inst.ShouldShowPopupOnStart)
            {
                PanelManager.Instance.popupController.PopupOrQueue(PopupWindowContainer.PopupIDs.FreePen);
                FreePens.CurrentPenPopupShown = true;
            }

            PanelManager.Instance.SwitchToScreen(PanelID.MainMenu, PanelID.GameSelect);
        }
    }

}
