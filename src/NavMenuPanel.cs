/*
 * Holds per-panel navigation bar flags. In Awake it takes its panel id from the nearest Panel on
 * this object or a parent, and that Panel must exist.
 */
using UnityEngine;
using UnityEngine.Events;

public class NavMenuPanel : MonoBehaviour
{
    [HideInInspector]
    internal PanelID panelId;
    [HideInInspector]
    public UnityEvent backButtonEvent;
    [HideInInspector]
    public bool usePrevNavPanelOnBack;
    public bool showHomeButton;
    public bool showSettingsButton;
    public bool showCoinBoostButton;
    public bool showFreePenButton;
    public bool showBackButton;
    public bool showFppButton;
    public bool overrideBackButton;

    private void Awake()
    {
        panelId = gameObject.GetComponentInParent<Panel>().id;
    }
}
