/*
 * Gives the settings buttons their actions: sound and music mute toggles, purchase restore,
 * opening two external pages, and restarting the select-screen animations. When the panel opens,
 * it shows the restore option only if purchases have not yet been restored.
 */
using UnityEngine;
using DWTD4;

public class PNL_Settings : MonoBehaviour
{
    private const string 用户协议 = "https://www.studio.example/terms-of-service/";
    private const string 隐私条款 = "https://www.studio.example/privacy-policy/";
    public static PNL_Settings Inst { get; private set; }

    void Awake()
    {
        Inst = this;
    }

    void OnEnable()
    {
        // The restore switch is enabled only while purchases have not been restored.
        UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.RestorePurchases, !Purchaser.S_PurchasesRestored);
    }

    public void BtnToggleSoundMute()
    {
        Settings.Inst.ToggleSoundMute();
    }

    public void BtnToggleMusicMute()
    {
        Settings.Inst.ToggleMusicMute();
    }

    public void RestorePurchases()
    {
        Purchaser.Inst.RestorePurchases();
    }

    /// <summary>
    /// Re-enables button animations on whichever select screen is active.
    /// </summary>
    public void CheckSeasonSelect()
    {
        if (PanelManager.Instance.IsScreenEnabled(PanelID.GameSelect))
            PNL_GameSelect.Inst.ToggleAnims(true);

        if (PanelManager.Instance.IsScreenEnabled(PanelID.SeasonSelect))
            PNL_SeasonSelect.Inst.ToggleAnims(true);
    }

    public void OpenAgreementURL()
    {
        // Opens the page held in 用户协议 with the system handler.
        Application.OpenURL(用户协议);
    }

    public void OpenPrivacyURL()
    {
        Application.OpenURL(隐私条款);
    }
}
