/*
 * Hidden object on a scratch card that decides when enough of it has been scratched away. Init
 * samples its sprite's alpha on a grid measured in mask pixels and marks opaque cells Hidden
 * unless an opaque part of an obstruction image covers them. It then subscribes CheckPixel to the
 * mask rasteriser's PixelPainted event. Each painted pixel is shifted by checkPos into the grid,
 * and when enough Hidden cells have become Revealed, Reveal plays a sound, an animation and a
 * pooled effect. OnRecycle removes the subscription and returns the effect to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DWTD4;

public class UI_ScratchieObject : PooledObject
{
    public Image image;
    public Animator anim;
    public Sprite[] characterSprites;

    public bool IsRevealed { get; private set; }
    public PNL_Scratchie.RewardDefinition Reward { get; private set; }

    public bool debug = false;

    private enum PixelState : byte
    {
        Empty = 0,
        Hidden = 1,
        Revealed = 2
    }

    /// <summary>
    /// Grid size in mask pixels: the image rect size times textureSizeMultiplier.
    /// </summary>
    Vector2Int checkRes;
    /// <summary>
    /// This object's offset inside the level in mask pixels, used to shift painted coordinates into
    /// the grid.
    /// </summary>
    Vector2Int checkPos;
    PixelState[,] pixelStates;
    /// <summary>
    /// Hidden cells counted at Init; hiddenPixels counts those not yet painted over.
    /// </summary>
    int totalPixels;
    int hiddenPixels;

    private TimedDestroy revealPfx;

    Texture2D debugTex;

    public void Init(ScratchieDefinition level, List<Image> possibleObstructions, PNL_Scratchie.RewardDefinition rewardDefinition, Sprite sprite)
    {
        IsRevealed = false;

        Reward = rewardDefinition;

        image.sprite = sprite;

        // E.g. a 100x80 rect with a multiplier of 0.5 gives a 50x40 grid.
        checkRes = (image.rectTransform.rect.size * PNL_Scratchie.Inst.textureSizeMultiplier).ToVec2Int();
        // GetRelativeAnchoredPosition walks up to level.transform, so this object must sit under
        // it with a RectTransform at every step.
        checkPos = (GetRelativeAnchoredPosition(level) * PNL_Scratchie.Inst.textureSizeMultiplier).ToVec2Int();

        pixelStates = new PixelState[checkRes.x,checkRes.y];
        Texture2D tex = (Texture2D)image.mainTexture;

        totalPixels = 0;
        hiddenPixels = 0;

        List<Texture2D> textures = new List<Texture2D>();
        for (int i = 0; i < possibleObstructions.Count; i++)
        {
            textures.Add((Texture2D)possibleObstructions[i].mainTexture);
        }

        List<Vector2> obPos = new List<Vector2>();
        for (int i = 0; i < possibleObstructions.Count; i++)
        {
            // Obstruction positions are taken relative to this image, in the same units as cPos.
            obPos.Add(possibleObstructions[i].AsRecTransform().GetRelativePositionTo(image.AsRecTransform()));
        }

        
        for (int x = 0; x < checkRes.x; x++)
        {
            for (int y = 0; y < checkRes.y; y++)
            {
                bool overlap = false;

                // Cell to local position, e.g. cell x=25 of 50 on a width of 100 gives 50.
                Vector2 cPos = new Vector2((float)x / checkRes.x * image.rectTransform.rect.width, (float)y / checkRes.y * image.rectTransform.rect.height);
                for (int i = 0; i < possibleObstructions.Count; i++)
                {
                    Vector2 posInTexture = cPos - obPos[i];
                    if (posInTexture.x >= 0 && posInTexture.x < possibleObstructions[i].rectTransform.rect.width && posInTexture.y >= 0 && posInTexture.y <= possibleObstructions[i].rectTransform.rect.height)
                    {
                        // Maps the local point to a texel of the obstruction's texture; GetPixel
                        // needs the texture to be readable.
                        float result = textures[i].GetPixel((int)(posInTexture.x / possibleObstructions[i].rectTransform.rect.width * textures[i].width),
                                                            (int)(posInTexture.y / possibleObstructions[i].rectTransform.rect.height * textures[i].height)).a;
                        
                        if(result >= PNL_Scratchie.Inst.spriteAlphaThreshold)
                        {
                            // Covered cells count toward neither total, so hidden parts don't have
                            // to be scratched.
                            pixelStates[x,y] = PixelState.Empty;
                            overlap = true;
                        }
                    }
                }

                if (!overlap)
                {
                    // The same proportional mapping into this image's own texture.
                    float result = tex.GetPixel((int)(((float)x/checkRes.x) * tex.width), (int)(((float)y/checkRes.y) * tex.height)).a;
                    
                    if (result >= PNL_Scratchie.Inst.spriteAlphaThreshold)
                    {
                        pixelStates[x, y] = PixelState.Hidden;
                        totalPixels++;
                        hiddenPixels++;
                    }
                    else
                    {
                        pixelStates[x, y] = PixelState.Empty;
                    }
                }
            }
        }

        if (debug)
        {
            // Replaces the sprite with a map of Hidden cells in red for inspection.
            debugTex = new Texture2D(checkRes.x, checkRes.y, TextureFormat.RGBA32, false);
            for (int x = 0; x < checkRes.x; x++)
            {
                for (int y = 0; y < checkRes.y; y++)
                {
                    debugTex.SetPixel(x, y, pixelStates[x, y] == PixelState.Hidden ? Color.red : Color.clear);
                }
            }
            debugTex.Apply();
            image.sprite = Sprite.Create(debugTex, new Rect(0, 0, checkRes.x, checkRes.y), Vector2.one / 2);

        }

        // Must be removed again in OnRecycle, as pooled objects are reused.
        PNL_Scratchie.Inst.mask.Rasteriser.PixelPainted += CheckPixel;
    }

    private Vector2 GetRelativeAnchoredPosition(ScratchieDefinition level)
    {
        Vector2 pos = Vector2.zero;
        Transform current = transform;

        while (current != level.transform)
        {
            // Sums anchored offsets on each level from this object up to the level root.
            pos += ((RectTransform)current).anchoredPosition;
            current = current.parent;
        }

        return pos;
    }

    public void CheckPixel(int x, int y)
    {
        if (IsRevealed)
        {
            return;
        }

        x -= checkPos.x;
        y -= checkPos.y;

        // Painted pixels outside this object's grid are ignored.
        if (x < 0 || y < 0 || x >= checkRes.x || y >= checkRes.y)
        {
            return;
        }

        // Only the Hidden to Revealed change counts, so painting a cell twice is counted once;
        // with no Hidden cells this object can never reveal.
        if (pixelStates[x, y] == PixelState.Hidden)
        {
            pixelStates[x, y] = PixelState.Revealed;
            hiddenPixels--;

            if (debug)
            {
                debugTex.SetPixel(x, y, IsRevealed ? Color.blue : Color.green);
                debugTex.Apply();
            }

            // E.g. 1000 cells and a threshold of 0.2 reveal once 200 or fewer stay hidden.
            if ((float)hiddenPixels / totalPixels <= PNL_Scratchie.Inst.spriteRevealPixelThreshold)
            {
                Reveal();
            }
        }
    }

    private void Reveal()
    {
        IsRevealed = true;

        if (debug)
        {
            for (int x = 0; x < checkRes.x; x++)
            {
                for (int y = 0; y < checkRes.y; y++)
                {
                    if (pixelStates[x, y] == PixelState.Revealed)
                    {
                        debugTex.SetPixel(x, y, Color.blue);
                    }
                }
            }
            debugTex.Apply();
        }
        else
        {
            AudioController.Play("UI_EOR_Stars_Seq_03");
            anim.Play("On", 0, 0);
            // The effect is parented to this object, centred on it and given 2 as its destroy
            // time.
            revealPfx = Pooling.Spawn(PNL_Scratchie.Inst.revealPfx.gameObject, transform) as TimedDestroy;
            ((RectTransform)revealPfx.transform).anchoredPosition = Vector2.zero;
            revealPfx.Destroy(2);
        }
    }

    public override void OnRecycle()
    {
        PNL_Scratchie.Inst.mask.Rasteriser.PixelPainted -= CheckPixel;
        // Recycles the effect only if it is still in use.
        if (revealPfx && revealPfx.InUse)
        {
            Pooling.Recycle(revealPfx);
        }
        base.OnRecycle();
    }
}
