/*
 * Switches groups of GameObjects, Behaviours and animations between an enabled and a disabled
 * state, driven by bool values keyed by DataField. The static Init pushes store purchase and
 * unlock states once, before the first instance registers. Because the update event keeps the last
 * value, each field receives that value when it registers. Later enables replay the animations for
 * the stored state, and SetEnabled applies a state only when it changes or on its first call.
 */
using UnityEngine;

public class EnableSwitch : UiHookup<EnableSwitch.DataField, GameObject, bool>
{
    public DataField type;
    [Header("GameObject Switches")]
    public GameObject[] enabledStateObjects;
    [HideInInspector]
    public Behaviour[] enabledStateComponents;
    public GameObject[] disabledStateObjects;
    [Header("Animation Switches")]
    public AnimSwitchSpec[] enabledStateAnimations;
    public AnimSwitchSpec[] disabledStateAnimations;
    private bool registered;
    private static bool initialised;
    private bool fieldEnabled;
    private float nextAdCheck;
    bool firstSwitch = true;

    /// <summary>
    /// Buttons for purchasable packs stay on while the pack is not bought; the season pack buttons
    /// also need the season definitions at indices 1 and 2 to be unlocked.
    /// </summary>
    public static void Init()
    {
        UpdateUiElement(DataField.FppButton, !Store.FppBought);
        UpdateUiElement(DataField.Season2PackButton, !Store.Season2PackBought && DWTD4.Game.Inst.seasonDefinitions[1].Unlocked);
        UpdateUiElement(DataField.Season3PackButton, !Store.Season3PackBought && DWTD4.Game.Inst.seasonDefinitions[2].Unlocked);
        UpdateUiElement(DataField.PenPackButton, !Store.PenPackBought);
        UpdateUiElement(DataField.NoAdsButton, !Store.NoAdsBought);
        UpdateUiElement(DataField.UnlimitedHints, Store.UnlimitedHintsBought);
        UpdateUiElement(DataField.CoinBoostActive, Store.Inst.CoinBoostActive);
    }

    private void OnEnable()
    {
        if (!initialised)
        {
            Init();
        }
        initialised = true;
        // Registration replays the stored bool (a value type is never null) into SetEnabled, which
        // already plays the matching animations, so the loops below are skipped on this first
        // enable.
        if (!registered)
        {
            RegisterDisplayField(this, null, type);
            registered = true;
            return;
        }
        if (fieldEnabled)
        {
            for (int i = 0; i < enabledStateAnimations.Length; i++)
            {
                EdUtils.PlayWhenEnabled(enabledStateAnimations[i].animator, enabledStateAnimations[i].animName, this, 0, 0f);
            }
            return;
        }
        for (int j = 0; j < disabledStateAnimations.Length; j++)
        {
            EdUtils.PlayWhenEnabled(disabledStateAnimations[j].animator, disabledStateAnimations[j].animName, this, 0, 0f);
        }
    }

    public void SetEnabled(bool enabled)
    {
        // firstSwitch forces the first call through even when it matches the default false. For
        // example, a first SetEnabled(false) still hides enabledStateObjects and shows
        // disabledStateObjects.
        if (enabled == fieldEnabled && !firstSwitch)
        {
            return;
        }
        for (int i = 0; i < enabledStateObjects.Length; i++)
        {
            enabledStateObjects[i].SetActive(enabled);
        }
        for (int i = 0; i < enabledStateComponents.Length; i++)
        {
            enabledStateComponents[i].enabled = enabled;
        }
        for (int i = 0; i < disabledStateObjects.Length; i++)
        {
            disabledStateObjects[i].SetActive(!enabled);
        }
        if (enabled)
        {
            for (int i = 0; i < enabledStateAnimations.Length; i++)
            {
                EdUtils.PlayWhenEnabled(enabledStateAnimations[i].animator, enabledStateAnimations[i].animName, this, 0, 0f);
            }
        }
        else
        {
            for (int i = 0; i < disabledStateAnimations.Length; i++)
            {
                EdUtils.PlayWhenEnabled(disabledStateAnimations[i].animator, disabledStateAnimations[i].animName, this, 0, 0f);
            }
        }
        fieldEnabled = enabled;
        firstSwitch = false;
    }

    public override void UpdateField(bool enabled)
    {
        SetEnabled(enabled);
    }

    /// <summary>
    /// Hide and show requests are ignored; visibility comes only from the bool value.
    /// </summary>
    public override void HideField()
    {
    }

    public override void ShowField()
    {
    }

    [System.Serializable]
    public struct AnimSwitchSpec
    {
        public Animator animator;
        public string animName;
    }
    public enum DataField
    {
        MuteSoundButton,
        MuteMusicButton,
        FppButton,
        RestorePurchases,
        UnlimitedHints,
        NoAdsButton,
        CoinBoostActive,
        Season2PackButton,
        Season3PackButton,
        PenPackButton,
    }
}
