using System;
using System.Collections;
using DWTD4;
using UnityEngine;

/// <summary>
/// A drawing tool: the sprite shown at the pointer while drawing, the line it draws, and what it
/// costs in the pencil store. Unlock state is saved per pencil under its nameId.
/// </summary>
public class Pencil : PooledObject
{
    public LocIDs nameId;
    public bool initiallyUnlocked;
    public bool free;
    public StoreItemRarity rarity;
    public int coinCost;
    public int adCost;

    [Header("Look")]
    public Sprite menuSprite;
    public SpriteRenderer spriteRenderer;
    [Tooltip("Null draws the default line, coloured with gradient.")]
    public DrawnLine linePrefab;
    public Gradient gradient;
    public bool darkPreviewBg;
    public float fadeTime = 0.2f;

    /// <summary>
    /// Set while the preview pencil moves between strokes without drawing.
    /// </summary>
    public bool IsInactivePreviewPencil { get; set; }

    public static bool AtLeastOneBought
    {
        get { return PlayerPrefs.GetInt("AtLeastOneBought", 0) == 1; }
        set { PlayerPrefs.SetInt("AtLeastOneBought", value ? 1 : 0); }
    }

    public bool Unlocked
    {
        get { return initiallyUnlocked || PlayerPrefs.GetInt("PencilUnlocked_" + nameId, 0) == 1; }
        set { PlayerPrefs.SetInt("PencilUnlocked_" + nameId, value ? 1 : 0); }
    }

    public int AdsWatched
    {
        get { return PlayerPrefs.GetInt("PencilAdsWatched_" + nameId, 0); }
        private set { PlayerPrefs.SetInt("PencilAdsWatched_" + nameId, value); }
    }

    Renderer[] renderers;
    IEnumerator fadeIe;

    /// <summary>
    /// Buys the pencil with coins (free pencils cost none); false, with the no-coins popup, when
    /// the coins are short.
    /// </summary>
    public bool CoinPurchase()
    {
        var cost = free ? 0 : coinCost;
        if (Game.TotalCoins < cost)
        {
            PanelManager.Instance.popupController.PopupOrQueue(PopupWindowContainer.PopupIDs.NoCoins);
            return false;
        }

        Game.TotalCoins -= cost;
        Unlocked = true;
        AtLeastOneBought = true;
        return true;
    }

    /// <summary>
    /// Counts a watched ad; the pencil unlocks at adCost ads.
    /// </summary>
    public void AdWatched()
    {
        AdsWatched++;
        if (AdsWatched >= adCost)
        {
            Unlocked = true;
            AtLeastOneBought = true;
        }
    }

    public void Enable(bool fadeIn = true)
    {
        StopFade();
        spriteRenderer.enabled = true;
        if (fadeIn && gameObject.activeInHierarchy)
        {
            StartCoroutine(fadeIe = EdUtils.TimerLoop(fadeTime, SetAlpha));
        }
        else
        {
            SetAlpha(1);
        }
    }

    public void Disable()
    {
        StopFade();
        SetAlpha(0);
        spriteRenderer.enabled = false;
    }

    public void FadeOut(Action onFaded = null, bool immediate = false)
    {
        StopFade();
        if (immediate || !gameObject.activeInHierarchy)
        {
            Disable();
            onFaded?.Invoke();
            return;
        }

        StartCoroutine(fadeIe = EdUtils.TimerLoop(fadeTime, SetAlpha, () =>
        {
            Disable();
            onFaded?.Invoke();
        }, true));
    }

    /// <summary>
    /// Moves the pencil between the game and the UI layer, as DrawnLine.SetUi does for lines.
    /// </summary>
    public void SetUi(bool ui)
    {
        if (renderers == null)
        {
            renderers = GetComponentsInChildren<Renderer>(true);
        }

        gameObject.SetLayerRecursive(LayerMask.NameToLayer(ui ? "UI" : "Default"));
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sortingLayerName = ui ? "UI" : "Default";
            // Above the lines it draws.
            renderers[i].sortingOrder = 21;
        }
    }

    void SetAlpha(float alpha)
    {
        spriteRenderer.color = EdUtils.SetAlpha(spriteRenderer.color, alpha);
    }

    void StopFade()
    {
        if (fadeIe != null)
        {
            StopCoroutine(fadeIe);
            fadeIe = null;
        }
    }
}
