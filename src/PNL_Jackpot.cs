/*
 * Runs an end-of-round jackpot wheel that multiplies the coins earned. A spin plays a reward video
 * first. On success it picks a weighted random multiplier and one of that multiplier's wheel
 * angles, and shows the winnings. ShowSpin sets spun, after which Update holds the wheel at the
 * chosen angle. When the panel is disabled, the difference between multiplied and base coins is
 * added to the round's coins.
 */
using DWTD4;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PNL_Jackpot : MonoBehaviour
{
    [Serializable]
    public class MultiplierSpec : IProbabilityItem
    {
        public float multiplier;
        public float probability;
        public float[] wheelRotations;

        public float Probability { get { return probability; } }
    }

    public MultiplierSpec[] multipliers;

    [Header("Components")]
    public Animator anim;
    public Transform spinTransform;
    public Text coinsCollectedText, coinsWonText;

    public float spinLerp = 0.1f;

    [Header("Animation")]
    public Animator characterAnim;

    public static PNL_Jackpot Inst { get; private set; }

    bool spun;
    MultiplierSpec currentMulti;
    float currentRot;
    List<MultiplierSpec> currentMultis;
    

    void Awake()
    {
        Inst = this;
    }

    void OnEnable()
    {
        spun = false;
        spinTransform.rotation = Quaternion.identity;
        characterAnim.Play("Idle");
        coinsCollectedText.text = PNL_EOR.CoinsEarned.ToString();
        currentMultis = new List<MultiplierSpec>(multipliers);
    }

    public void BtnSpin()
    {
        BtnSpin(false);
    }

    public void BtnSpin(bool respin)
    {
        // A respin drops the first multiplier only while the list is still full, so at most one
        // entry is ever removed per opening of the panel.
        if (respin && currentMultis.Count == multipliers.Length)
            currentMultis.RemoveAt(0);
        AppicHub.ShowRewardVideo(() =>
        {
            AudioController.UnpauseAll();
            // The pick happens only inside the success callback; audio is unpaused in both
            // callbacks.
            currentMulti = EdUtils.GetWeightedRandomItem(currentMultis);
            currentRot = EdUtils.GetRandom(currentMulti.wheelRotations);
            // Shows the multiplied total, e.g. 50 coins at multiplier 3 shows "150".
            coinsWonText.text = (PNL_EOR.CoinsEarned * currentMulti.multiplier).ToString();
            PNL_EOR.Inst.ResetJackpot();
            anim.SetTrigger("Spin");
            characterAnim.Play("Anticipation");
            AnalyticsManager.SendGameAnalyticEvent(respin ? "JackpotRespun" : "JackpotSpun");
        }, () =>
        {
            AudioController.UnpauseAll();
        }
        );
    }

    public void ShowSpin()
    {
        characterAnim.Play("Excited");
        spun = true;
    }

    void Update()
    {
        // The angle is applied only after ShowSpin; before that the wheel keeps the identity
        // rotation set in OnEnable.
        if (spun)
            spinTransform.rotation = Quaternion.Euler(0f, 0f, currentRot);
    }

    public void BtnClose()
    {
        PanelManager.Instance.DisableScreen(PanelID.Jackpot);
        // The delay runs on Game.Inst rather than on this panel, which is being disabled here.
        Game.Inst.StartCoroutine(EdUtils.Delay(PNL_EOR.Inst.jackpotCharReenableDelay, () =>
            PNL_EOR.Inst.ToggleAnims(true)));
    }

    private void OnDisable()
    {
        if (currentMulti != null)
            PNL_EOR.Inst.AddExtraCoins((int)(PNL_EOR.CoinsEarned * currentMulti.multiplier) - PNL_EOR.CoinsEarned);
        currentMulti = null;
    }
}
