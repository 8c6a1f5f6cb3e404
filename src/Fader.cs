/*
 * Drives a CanvasGroup overlay through a singleton. StartFade sets alpha from the timer over half
 * the duration, runs the midpoint callback, then reverses it over the other half and hides the
 * object. Darken instead holds the overlay at a fixed partial alpha.
 */
using System;
using Ingame;
using UnityEngine;

public class Fader : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    public static Fader Inst { get; private set; }

    public float ftueDarkenAlpha = 0.5f;

    void Awake()
    {
        Inst = this;
        canvasGroup = GetComponent<CanvasGroup>();
        gameObject.SetActive(false);
    }

    public void StartFade(float _duration, Action _onMidpoint = null, Action _onFinish = null)
    {
        gameObject.SetActive(true);
        FadeOut(_duration, _onMidpoint, _onFinish);
    }

    private void FadeOut(float _duration, Action _onMidpoint = null, Action _onFinish = null)
    {
        // The midpoint callback runs before FadeIn starts, so work done there happens while the
        // overlay is at its peak.
        StartCoroutine(EdUtils.TimerLoop(_duration / 2f, t =>
        {
            canvasGroup.alpha = t;
        }, () =>
        {
            if (_onMidpoint != null)
            {
                _onMidpoint();
            }

            FadeIn(_duration, _onFinish);
        }));
    }

    private void FadeIn(float _duration, Action _onFinish)
    {
        StartCoroutine(EdUtils.TimerLoop(_duration / 2f, t =>
        {
            canvasGroup.alpha = 1 - t;
        }, () =>
        {
            if (_onFinish != null)
            {
                _onFinish();
            }
            // The object is deactivated only after _onFinish has run.
            gameObject.SetActive(false);
        }));
    }

    internal void Darken(bool darken)
    {
        gameObject.SetActive(darken);

        if(darken)
            canvasGroup.alpha = ftueDarkenAlpha;
        else
            canvasGroup.alpha = 0.0f;
    }
}
