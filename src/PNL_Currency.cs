/*
 * Holds references for the currency display. On enable it shows the star display only when none of
 * five panels is active, and BtnAddCurrency adds 1000 coins to the game's total.
 */
using UnityEngine;
using UnityEngine.UI;

public class PNL_Currency : MonoBehaviour
{
    public static PNL_Currency Inst { get; private set; }

    public Transform coinIcon;
    public Transform hintIcon;
    public GameObject starDisplay;
    public GameObject hintDisplay;
    public Transform flyoutContainer;  

    private void Awake()
    {
        Inst = this;
    }

    private void OnEnable()
    {
        // Any one of these panels being enabled hides the star display.
        starDisplay.SetActive(!PanelManager.Instance.IsScreenEnabled(PanelID.SeasonSelect) && 
                              !PanelManager.Instance.IsScreenEnabled(PanelID.EOR) && 
                              !PanelManager.Instance.IsScreenEnabled(PanelID.Scratchie) &&
                              !PanelManager.Instance.IsScreenEnabled(PanelID.DrawIn) &&
                              !PanelManager.Instance.IsScreenEnabled(PanelID.DrawInSelect));
    }

    public void BtnAddCurrency()
    {
		DWTD4.Game.TotalCoins += 1000;
    }
}
