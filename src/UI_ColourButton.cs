/*
 * Colour and shade swatch that reports its pick to PNL_ColourIt, shows its selection marker and
 * animates its height. The height grows from the value read in Awake to that value times the
 * panel's multiplier. A new ChangeSize stops the earlier size coroutine so two tweens never write
 * sizeDelta at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ColourButton : MonoBehaviour
{
    public Image image;
    public int ColourIndex {get; set;}
    public Color GradientInnerColor {get; set;}
    public GameObject selectedIndicator;

    RectTransform rt;
    float initHeight;

    IEnumerator sizeChangeIe;
    
    void Awake()
    {
       rt = GetComponent<RectTransform>();
       // Baseline height for both directions of ChangeSize.
       initHeight = rt.rect.height;
    }

    public void BtnSetShade()
    {
        PNL_ColourIt.Inst.SetShade(this);
        selectedIndicator.SetActive(true);
    }

    public void BtnSetColour()
    {
        PNL_ColourIt.Inst.SetColour(this);
        selectedIndicator.SetActive(true);
        ChangeSize(true);
    }

    public void ChangeSize(bool grow)
    {
        if(sizeChangeIe != null)
        {
            StopCoroutine(sizeChangeIe);
        }

        Vector2 size = rt.sizeDelta;
        float currentHeight = size.y;
        // E.g. initHeight 100 with a multiplier of 1.2 targets 120; shrinking always goes back to
        // 100.
        float targetHeight = grow ? initHeight * PNL_ColourIt.Inst.colourButtonSelectSizeMultiplier : initHeight;
        StartCoroutine(sizeChangeIe = EdUtils.TimerLoop(PNL_ColourIt.Inst.colourButtonSelectSizeTime, t =>
        {
            // Starts from the current height, so reversing mid-tween continues from where the last
            // tween stopped.
            size.y = Mathf.Lerp(currentHeight, targetHeight, Mathf.SmoothStep(0,1,t));
            rt.sizeDelta = size;
        }, false));
    }
}
