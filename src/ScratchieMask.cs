/*
 * Turns pointer drags into erased strips on a white mask texture and finishes the card once every
 * spawned object is revealed. Init restores the surface colours and, on first use only, builds the
 * texture, its sprite and a Rasteriser; later calls just clear it to white. Update maps the
 * pointer into texture space and, once the pointer has moved far enough, draws two clear triangles
 * joining the last strip edge to the new one. It then checks the current card. Complete fades the
 * surface graphics and hands off to the panel's own CompleteCr.
 */
using DWTD4;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScratchieMask : MonoBehaviour
{
    #region Fields
    public Rasteriser Rasteriser { get; private set; } = null;
    public Image scratchMask = null;
    public static Vector2 TextureSizeMultiplier { get; internal set; }
    public bool Completed { get; private set; } = false;
    public float revealFadeTime = 2f;

    private Vector2 posOffset;
    private Image scratchImage = null;
    private Texture2D scratchTex = null;
    private int textureWidth;
    private int textureHeight;
    private Vector2 lastScratchPos;
    private Color[] initColors = null;

    /// <summary>
    /// Filled in the editor by OnValidate with every Graphic under this object, its own included.
    /// initColors is indexed in step with it.
    /// </summary>
    [SerializeField, HideInInspector] private Graphic[] scratchSurfaceGraphics;

    private Vector2 lastScratchSideA;
    private Vector2 lastScratchSideB;
    /// <summary>
    /// True from a press until the first long-enough move, so that move builds its quad from the
    /// press point rather than from sides left by an earlier stroke.
    /// </summary>
    private bool firstScratchFrame = false;

    private IEnumerator completeIe = null;
    #endregion

    private void OnValidate()
    {
        scratchSurfaceGraphics = GetComponentsInChildren<Graphic>();
    }

    #region Scratch
    /// <summary>
    /// Captures the surface colours on the first call and restores them on later ones, so a card
    /// faded by CompleteCr is opaque again when reused.
    /// </summary>
    public void Init(Image scratchImage)
    {
        if (initColors == null)
        {
            initColors = new Color[scratchSurfaceGraphics.Length];
            for (int i = 0; i < scratchSurfaceGraphics.Length; i++)
            {
                initColors[i] = scratchSurfaceGraphics[i].color;
            }
        }
        else
        {
            for (int i = 0; i < scratchSurfaceGraphics.Length; i++)
            {
                scratchSurfaceGraphics[i].color = initColors[i];
            }
        }

        this.scratchImage = scratchImage;
        if (Rasteriser == null)
        {
            posOffset = Vector2.zero;
            // Sums anchored positions up the RectTransform chain to get the offset Update
            // subtracts from the pointer. It runs only on the first Init, so later hierarchy moves
            // are not reflected.
            for (RectTransform rt = transform as RectTransform; rt != null; rt = rt.parent as RectTransform)
            {
                posOffset += rt.anchoredPosition;
            }
            // Texture size is the mask rect scaled by the panel's multiplier. For example, a 600
            // by 400 rect with multiplier 0.5 gives a 300 by 200 texture, and the cast drops any
            // fraction.
            scratchTex = new Texture2D((int)(scratchMask.rectTransform.rect.width * PNL_Scratchie.Inst.textureSizeMultiplier),
                                       (int)(scratchMask.rectTransform.rect.height * PNL_Scratchie.Inst.textureSizeMultiplier), TextureFormat.RGBA32, false);
            scratchTex.filterMode = FilterMode.Trilinear;
            scratchTex.Apply();
            textureWidth = scratchTex.width;
            textureHeight = scratchTex.height;
            scratchMask.sprite = Sprite.Create(scratchTex, new Rect(0, 0, textureWidth, textureHeight), new Vector2(0.5f, 0.5f), 100.0f);
            Rasteriser = new Rasteriser(scratchTex);
        }

        // Refills the whole texture with white and uploads it, removing strokes from a previous
        // card.
        Rasteriser.Clear(Color.white);
        Rasteriser.WriteTexture();

        Completed = false;
    }

    void Update()
    {
        // Nothing is drawn without a current card or after completion, which also keeps
        // CheckForWin from calling Complete again.
        if (!PNL_Scratchie.CurrentScratchie || Completed)
        {
            return;
        }

        if (Input.GetMouseButton(0))
        {
            // Converts the pointer to texture pixels: subtract the half-margin around the image
            // and the anchor offset, truncate, then scale. Example: pointer x 700 on a 1080-wide
            // screen, with image width 600, offset 0 and multiplier 1, gives 700 − 240 = 460.
            Vector2 mousePos = new Vector2((int)(Input.mousePosition.x - (Screen.width - scratchImage.rectTransform.rect.width) * .5f - posOffset.x), (int)(Input.mousePosition.y - (Screen.height - scratchImage.rectTransform.rect.height) * .5f - posOffset.y)) * PNL_Scratchie.Inst.textureSizeMultiplier;
            // At Screen.height 1080 the ratio is 0 and nothing is added. At 540 it is 0.5, so a
            // point 100 pixels right of centre shifts 50 further right.
            float texDistFromCentreRatio = (1080f / Screen.height - 1f) * .5f;
            Vector2 fromCentre = new Vector2(Input.mousePosition.x - Screen.width * .5f, Input.mousePosition.y - Screen.height * .5f);
            mousePos += fromCentre * texDistFromCentreRatio;

            float delta = (mousePos - lastScratchPos).magnitude;
            // Moves shorter than minVertDistance are ignored, so each segment is long enough to
            // give a stable direction; a press always starts a new stroke.
            if (delta >= PNL_Scratchie.Inst.minVertDistance || Input.GetMouseButtonDown(0))
            {
                if (!Input.GetMouseButtonDown(0))
                {
                    // A radius-length vector along the move direction, which is rotated both ways
                    // to give the strip's two side offsets.
                    Vector2 rotationVec = (mousePos - lastScratchPos).normalized * (PNL_Scratchie.Inst.scratchRadius * PNL_Scratchie.Inst.textureSizeMultiplier);
                    Vector2 rightSide = EdUtils.Rotated(rotationVec, 90);
                    Vector2 leftSide = EdUtils.Rotated(rotationVec, -90);
                    // A stroke's first segment starts from the press point's own sides. Later
                    // segments start from the sides saved last time, so consecutive quads share an
                    // edge.
                    if (firstScratchFrame)
                    {
                        // Starting the timer and looping sound only here means a tap without a
                        // move starts neither.
                        PNL_Scratchie.timerRunning = true;
                        AudioController.Play("Line_Draw_Start");
                        AudioController.Play("Line_Draw_Lp");
                        Rasteriser.DrawTriangle(EdUtils.ToVec2Int(lastScratchPos + rightSide), EdUtils.ToVec2Int(lastScratchPos + leftSide), EdUtils.ToVec2Int(mousePos + leftSide), Color.clear);
                        Rasteriser.DrawTriangle(EdUtils.ToVec2Int(mousePos + leftSide), EdUtils.ToVec2Int(mousePos + rightSide), EdUtils.ToVec2Int(lastScratchPos + rightSide), Color.clear);
                    }
                    else
                    {
                        Rasteriser.DrawTriangle(EdUtils.ToVec2Int(lastScratchSideA), EdUtils.ToVec2Int(lastScratchSideB), EdUtils.ToVec2Int(mousePos + leftSide), Color.clear);
                        Rasteriser.DrawTriangle(EdUtils.ToVec2Int(mousePos + leftSide), EdUtils.ToVec2Int(mousePos + rightSide), EdUtils.ToVec2Int(lastScratchSideA), Color.clear);
                    }
                    firstScratchFrame = false;
                    lastScratchSideA = mousePos + rightSide;
                    lastScratchSideB = mousePos + leftSide;
                }
                else
                {
                    firstScratchFrame = true;
                }
                // Uploads on every accepted move, including a plain press where nothing was drawn.
                Rasteriser.WriteTexture();
                // Updated only for accepted moves, so small moves are measured from the last
                // accepted point until one is far enough.
                lastScratchPos = mousePos;
            }
        }
        // Stops the loop on any release, even one where no segment was drawn.
        if (Input.GetMouseButtonUp(0))
        {
            AudioController.Stop("Line_Draw_Lp");
            AudioController.Play("Line_Draw_End");
        }

        // Checked every frame, whether or not the pointer is down.
        CheckForWin();
    }

    void CheckForWin()
    {
        if (!PNL_Scratchie.CurrentScratchie.AllRevealed)
        {
            return;
        }
        Complete();
    }

    /// <summary>
    /// Can also be called from outside, finishing the card without every object revealed. Setting
    /// Completed first stops Update during the fade.
    /// </summary>
    public void Complete()
    {
        Completed = true;
        AudioController.Play("Player_Goal_Get");
        AudioController.Play("UI_Goal_Get");
        AudioController.Play("UI_EOR_Cheering");
        AudioController.Stop("Line_Draw_Lp");
        AudioController.Stop("Music_Splash_Lp");

        StartCoroutine(CompleteCr());
    }

    /// <summary>
    /// Runs one fade per surface graphic in parallel for revealFadeTime, then starts the panel's
    /// CompleteCr on the panel itself, so that coroutine is not owned by this component.
    /// </summary>
    IEnumerator CompleteCr()
    {
        for (int i = 0; i < scratchSurfaceGraphics.Length; i++)
        {
            Graphic sso = scratchSurfaceGraphics[i];
            // Graphics destroyed since OnValidate ran are skipped.
            if (sso)
            {
                Color initColor = initColors[i];
                // The lambda captures per-iteration locals, so each fade uses its own graphic and
                // colour.
                StartCoroutine(EdUtils.TimerLoop(revealFadeTime, (t) => sso.color = EdUtils.SetAlpha(initColor, initColor.a * t), true));
            }
        }

        yield return new WaitForSeconds(revealFadeTime);

        PNL_Scratchie.Inst.StartCoroutine(PNL_Scratchie.Inst.CompleteCr());
    }
    #endregion
}
