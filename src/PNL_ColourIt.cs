/*
 * Lets the player colour a line drawing by tapping it, filling the tapped area with the chosen
 * colour or a gradient. SpawnDrawing loads the current level's prefab, and PrepareForDrawCrt waits
 * for layout before PrepareTextures builds a black overlay texture and a paint texture whose
 * transparent pixels mark the fillable areas. A tap inside the drawing's screen rect starts
 * FillTextureCR, which first searches outward from the tap point breadth-first over the shared
 * texturePixels buffer and then paints the found pixels nearest-first over about ten frames. Fills
 * set textureDirty, and Update uploads texturePixels to drawTexture at most once per frame. Colour
 * and shade buttons set OuterColour and InnerColour, and Undo replays a fill from a stored tap
 * point with a stored colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PNL_ColourIt : MonoBehaviour
{
    /// <summary>
    /// Each colour button takes the palette at its own index, and each shade button takes the entry
    /// at its index in the selected palette's two colour arrays, so the palettes need at least that
    /// many entries.
    /// </summary>
    public UI_ColourButton[] colourButtons;
    public UI_ColourButton[] shadeButtons;

    public ColourPalette[] colourPalettes;

    public GameObject flatColourIndicator;
    public GameObject gradientIndicator;

    /// <summary>
    /// InnerColour is painted at the tap point and OuterColour at the farthest filled pixel; they
    /// are the same colour unless gradient mode is on.
    /// </summary>
    public Color InnerColour { get; set; }
    public Color OuterColour { get; set; }

    /// <summary>
    /// In the paint texture, a pixel stays opaque as outline only if every channel is at or below
    /// this value and its alpha is at least one minus it. With 0.2, the pixel (0.1, 0.1, 0.1, 0.9)
    /// stays, while (0.3, 0.1, 0.1, 1) becomes transparent and fillable.
    /// </summary>
    [Range(0, 1)]
    public float blackOutlineThreshold = 0.2f;

    public Transform colouringInHolder;
    public Texture2D logo;

    public static PNL_ColourIt Inst { get; private set; }
    public static ColouringInDefinition CurrentDrawing { get; private set; }

    /// <summary>
    /// Working pixel buffer of the paint texture: fills read and write it, and UpdateColouring
    /// copies it into drawTexture.
    /// </summary>
    Color[] texturePixels = null;
    Texture2D drawTexture = null;

    int textureWidth;
    int textureHeight;

    /// <summary>
    /// Maps a region marker's pixel index to the pixel indices of the other markers in its group,
    /// so a fill that reaches one marker also seeds the others.
    /// </summary>
    Dictionary<int, List<int>> otherRegionPixelLookup = null;

    Stack<UndoData> undoStack = new Stack<UndoData>();
    /// <summary>
    /// Set by fills and cleared after the upload in UpdateColouring, so all edits made in a frame
    /// go to the GPU in one Apply.
    /// </summary>
    bool textureDirty = false;
    /// <summary>
    /// Screen-space rect of the drawing, used both to reject taps outside it and to scale taps into
    /// texture coordinates.
    /// </summary>
    Rect textureScreenBounds;

    public float colourButtonSelectSizeMultiplier = 1.75f;
    public float colourButtonSelectSizeTime = 0.25f;

    Camera uiCam;

    private void Awake()
    {
        Inst = this;
    }

    void Start()
    {
        uiCam = PanelManager.Instance.GetComponentInChildren<Camera>();
        
        // Gives each colour button its palette's wheel colour and its index; SetColour reads that
        // index back to pick the palette.
        for (int i = 0; i < colourButtons.Length; i++)
        {
            colourButtons[i].image.color = colourPalettes[i].wheelColour;
            colourButtons[i].ColourIndex = i;
        }

        // Calls the first colour and shade buttons' handlers at start-up, before any tap can start
        // a fill.
        colourButtons[0].BtnSetColour();
        shadeButtons[0].BtnSetShade();
    }

    void Update()
    {
        UpdateColouring();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BtnBack();
        }
    }

    public void SpawnDrawing()
    {
        // The previous drawing is destroyed before Resources.UnloadUnusedAssets runs, so the
        // assets it alone used can be unloaded.
        if (CurrentDrawing)
        {
            Destroy(CurrentDrawing.gameObject);
            Resources.UnloadUnusedAssets();
        }

        CurrentDrawing = Instantiate(Resources.Load<GameObject>(ColourIt.Inst.colouringPaths[ColourIt.CurrentLevelIndex].path), colouringInHolder).GetComponent<ColouringInDefinition>();
        PrepareForDraw();
    }

    internal void PrepareForDraw()
    {
        StartCoroutine(PrepareForDrawCrt());
    }

    IEnumerator PrepareForDrawCrt()
    {
        // wait for scaling of UI to act the same as in play mode
        yield return null;
        yield return new WaitForEndOfFrame();

        // Textures made with new Texture2D are not freed by garbage collection, so the last
        // drawing's paint texture is destroyed explicitly.
        if (drawTexture != null)
        {
            Destroy(drawTexture);
        }

        // Fills and undos still running on the previous drawing stop here, before its pixels go.
        StopAllCoroutines();
        // Undo entries hold tap points in the old drawing's coordinates, so they are dropped with
        // it.
        undoStack.Clear();
        texturePixels = null;

        textureScreenBounds = SpriteToScreenRect(CurrentDrawing.gradientOverlay.rectTransform, uiCam);
        PrepareTextures();
    }

    /// <summary>
    /// GetWorldCorners returns bottom-left, top-left, top-right, bottom-right, so corners 0 and 2
    /// span the rect once they are projected to screen space with the given camera.
    /// </summary>
    internal static Rect SpriteToScreenRect(RectTransform transform, Camera camera)
    {
        Vector3[] worldCorners = new Vector3[4];
        transform.GetWorldCorners(worldCorners);

        Rect screenRect = new Rect
        {
            xMin = camera.WorldToScreenPoint(worldCorners[0]).x,
            xMax = camera.WorldToScreenPoint(worldCorners[2]).x,
            yMin = camera.WorldToScreenPoint(worldCorners[0]).y,
            yMax = camera.WorldToScreenPoint(worldCorners[2]).y,
        };

        return screenRect;
    }

    /// <summary>
    /// Both textures copy the sprite's texture with the same size and format and no mipmaps, which
    /// Graphics.CopyTexture needs for a whole-texture copy.
    /// </summary>
    internal virtual void PrepareTextures()
    {
        Texture2D gradientTexture = new Texture2D(CurrentDrawing.drawingSprite.texture.width, CurrentDrawing.drawingSprite.texture.height, CurrentDrawing.drawingSprite.texture.format, false);
        gradientTexture.filterMode = FilterMode.Trilinear;
        Graphics.CopyTexture(CurrentDrawing.drawingSprite.texture, gradientTexture);
        texturePixels = gradientTexture.GetPixels();

        {
            // Makes the overlay: pure white pixels stay as they are, other pixels with non-zero
            // blue turn black and keep their alpha, and pixels with zero blue turn transparent.
            // For example, (0.5, 0.5, 0.5, 1) becomes (0, 0, 0, 1) and (1, 0, 0, 1) gets alpha 0.
            int texturePixelsLength = texturePixels.Length;
            for (int i = 0; i < texturePixelsLength; i++)
            {
                Color color = texturePixels[i];
                if (color != Color.white)
                {
                    if (color.b != 0)
                    {
                        texturePixels[i].r = texturePixels[i].g = texturePixels[i].b = 0;
                    }
                    else
                    {
                        texturePixels[i].a = 0;
                    }
                }
            }

            gradientTexture.SetPixels(texturePixels);
            gradientTexture.Apply();

            CurrentDrawing.gradientOverlay.texture = gradientTexture;
            CurrentDrawing.gradientOverlay.color = Color.white;
        }

        Texture2D combinedTexture = new Texture2D(CurrentDrawing.drawingSprite.texture.width, CurrentDrawing.drawingSprite.texture.height, CurrentDrawing.drawingSprite.texture.format, false);
        combinedTexture.filterMode = FilterMode.Trilinear;
        Graphics.CopyTexture(CurrentDrawing.drawingSprite.texture, combinedTexture);

        // With the default threshold of 0.2, a pixel needs alpha of at least 0.8 to stay opaque.
        float transparencyThreshold = 1.0f - blackOutlineThreshold;

        texturePixels = combinedTexture.GetPixels();
        int count = texturePixels.Length;
        for (int i = 0; i < count; ++i)
        {
            Color color = texturePixels[i];
            if (color.r > blackOutlineThreshold || color.g > blackOutlineThreshold || color.b > blackOutlineThreshold || color.a < transparencyThreshold)
            {
                texturePixels[i].a = 0;
            }
        }

        combinedTexture.SetPixels(texturePixels);
        combinedTexture.Apply();

        // Vec2ToPixelIndex reads textureWidth, so the size is stored before the region lookup
        // below is built.
        textureWidth = combinedTexture.width;
        textureHeight = combinedTexture.height;

        otherRegionPixelLookup = new Dictionary<int, List<int>>();

        for (int i = 0; i < CurrentDrawing.regionGroups.Length; i++)
        {
            for (int j = 0; j < CurrentDrawing.regionGroups[i].regionMarkers.Length; j++)
            {
                // A group with markers A, B and C gives A -> [B, C], B -> [A, C] and C -> [A, B].
                List<int> otherPixels = new List<int>();
                for (int k = 0; k < CurrentDrawing.regionGroups[i].regionMarkers.Length; k++)
                {
                    if (k != j)
                    {
                        otherPixels.Add(Vec2ToPixelIndex(CurrentDrawing.regionGroups[i].regionMarkers[k]));
                    }
                }

                // If two markers map to the same pixel index, Dictionary.Add throws, the error is
                // logged, and the first mapping is kept.
                try
                {
                    otherRegionPixelLookup.Add(Vec2ToPixelIndex(CurrentDrawing.regionGroups[i].regionMarkers[j]), otherPixels);
                }
                catch
                {
                    Debug.LogError(string.Format("Error trying to add duplicate region address {0} to group index {1}", Vec2ToPixelIndex(CurrentDrawing.regionGroups[i].regionMarkers[j]), i));
                }
            }
        }

        // texturePixels now holds this texture's pixels, so fills edit what drawingRegion shows.
        CurrentDrawing.drawingRegion.texture = combinedTexture;
        drawTexture = combinedTexture;
    }

    /// <summary>
    /// Converts to a row-major index, dropping fractions. With a width of 512, (10.7, 3.2) gives 10
    /// + 3 * 512 = 1546.
    /// </summary>
    int Vec2ToPixelIndex(Vector2 v)
    {
        return (int)v.x + ((int)v.y * textureWidth);
    }

    /// <summary>
    /// The last selected buttons are kept so that their selection indicators can be turned off when
    /// another button is chosen.
    /// </summary>
    UI_ColourButton previousColourButton;
    UI_ColourButton previousShadeButton;

    /// <summary>
    /// Clears the old colour button's highlight and size, repaints the shade buttons with the
    /// chosen palette's shades and gradient inner colours, and then selects the first shade.
    /// </summary>
    internal void SetColour(UI_ColourButton colourButton)
    {
        if (previousColourButton)
        {
            previousColourButton.selectedIndicator.SetActive(false);
            previousColourButton.ChangeSize(false);
        }

        for (int i = 0; i < shadeButtons.Length; i++)
        {
            shadeButtons[i].image.color = colourPalettes[colourButton.ColourIndex].paletteColours[i];
            shadeButtons[i].GradientInnerColor = colourPalettes[colourButton.ColourIndex].gradientInnerColours[i];
        }

        previousColourButton = colourButton;
        shadeButtons[0].BtnSetShade();
    }

    internal void SetShade(UI_ColourButton shadeButton)
    {
        if (previousShadeButton)
        {
            previousShadeButton.selectedIndicator.SetActive(false);
        }

        OuterColour = shadeButton.image.color;
        // In gradient mode the inner colour comes from the shade's paired gradient colour;
        // otherwise both ends of the fill use the same colour.
        InnerColour = gradientMode ? shadeButton.GradientInnerColor : shadeButton.image.color;
        
        previousShadeButton = shadeButton;
    }

    bool gradientMode = false;
    public void ToggleGradient()
    {
        gradientMode = !gradientMode;
        // Reads previousShadeButton, so a shade must have been selected first, as Start does. Each
        // indicator shows only while the other mode is active.
        InnerColour = (gradientMode) ? previousShadeButton.GradientInnerColor : OuterColour;
        flatColourIndicator.SetActive(gradientMode);
        gradientIndicator.SetActive(!gradientMode);
    }

    void UpdateColouring()
    {
        if (Input.GetMouseButtonDown(0) && IsDrawingInBounds(Input.mousePosition))
        {
            Haptics.Play(HapticTypes.LightImpact);
            // Scales the tap into texture pixels. With bounds from x = 100 to x = 500 and a
            // texture width of 1024, a tap at x = 300 maps to 0.5 * 1024 = 512.
            Vector2 drawingTouch = new Vector2(((Input.mousePosition.x - textureScreenBounds.min.x) / (textureScreenBounds.max.x - textureScreenBounds.min.x)) * textureWidth,
                ((Input.mousePosition.y - textureScreenBounds.min.y) / (textureScreenBounds.max.y - textureScreenBounds.min.y)) * textureHeight);

            Vector2 touchInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);


            // The raycast needs queriesStartInColliders on so that a point already inside a tap
            // region's collider counts as a hit; the old setting is restored straight after.
            bool previousRaycastSetting = Physics2D.queriesStartInColliders;
            Physics2D.queriesStartInColliders = true;
            RaycastHit2D hitTapRegion = Physics2D.Raycast(touchInWorld, Vector2.zero);
            Physics2D.queriesStartInColliders = previousRaycastSetting;

            if (hitTapRegion)
            {
                ColourInTapRegion region = hitTapRegion.transform.GetComponent<ColourInTapRegion>();
                if (region)
                {
                    // A tap on a ColourInTapRegion is moved to the point FindClosest returns from
                    // that region group's markers, so the fill starts from a marker.
                    drawingTouch = CurrentDrawing.regionGroups[region.regionIndex].regionMarkers.FindClosest(drawingTouch);
                }
            }

            // Fills run as coroutines and can overlap, all editing the same texturePixels.
            StartCoroutine(FillTextureCR(drawingTouch.ToVec2Int(), OuterColour));
        }

        if (textureDirty)
        {
            drawTexture.SetPixels(texturePixels);
            drawTexture.Apply();
            textureDirty = false;
        }
    }

    bool IsDrawingInBounds(Vector3 screenPos)
    {
        return textureScreenBounds.Contains(screenPos);
    }

    /// <summary>
    /// Runs in two phases: a breadth-first search from the tap point that gathers the fill area,
    /// then a paint pass that colours those pixels nearest-first. Both phases yield so that large
    /// areas are spread over several frames.
    /// </summary>
    IEnumerator FillTextureCR(Vector2Int touchPoint, Color replacementColor, bool fromUndo = false)
    {
        int startTouchIndex = touchPoint.x + (touchPoint.y * textureWidth);

        Color currentPixelColour = new Color(texturePixels[startTouchIndex].r, texturePixels[startTouchIndex].g, texturePixels[startTouchIndex].b, texturePixels[startTouchIndex].a);
       
        // A tap on a transparent pixel whose red exceeds 0.01 starts no fill and records no undo.
        if (currentPixelColour.a == 0 && (currentPixelColour.r > 0.01f))
        {
            yield break;
        }

        if (!fromUndo)
        {
            // An unpainted pixel (black, not fully opaque) records Color.clear, and a painted
            // pixel records its colour, so Undo can restore it. An opaque black outline pixel
            // records nothing.
            if (currentPixelColour.r == 0 && currentPixelColour.g == 0 && currentPixelColour.b == 0 && currentPixelColour.a != 1)
            {
                undoStack.Push(new UndoData(new Vector2Int(touchPoint.x, touchPoint.y), Color.clear));
            }
            else if ((currentPixelColour.r + currentPixelColour.g + currentPixelColour.b) > 0)
            {
                undoStack.Push(new UndoData(new Vector2Int(touchPoint.x, touchPoint.y), currentPixelColour));
            }
        }

        List<int> drawOrder = new List<int>(65000);
        Queue<int> pixelSearch = new Queue<int>(2048);
        Dictionary<int, int> allSearched = new Dictionary<int, int>(65000);
        pixelSearch.Enqueue(startTouchIndex);

        int count = texturePixels.Length;
        float nextYieldTime = 0;

        int adjacentIndex;
        int adjacentCount = 0;

        while (pixelSearch.Count > 0)
        {
            int pixelIndex = pixelSearch.Dequeue();
            drawOrder.Add(pixelIndex);

            // A pure black pixel is still painted but is not searched from, which stops the fill
            // at the outline. The count check guards marker indices.
            if (pixelIndex < count && texturePixels[pixelIndex] != Color.black)
            {
                // left
                adjacentIndex = pixelIndex - 1;
                if (adjacentIndex >= 0 && adjacentIndex < count)
                {
                    Color col = texturePixels[adjacentIndex];
                    // In an undo, a neighbour joins if it matches the colour at the tap; in a
                    // normal fill, it joins if it is transparent. In both, a neighbour joins if
                    // all three channels are above zero, so painted areas can be recoloured. For
                    // example, (0.2, 0.5, 0.1, 1) qualifies, but opaque (1, 0, 0, 1) does not.
                    if ((fromUndo && col == currentPixelColour) || (!fromUndo && col.a == 0) || (col.r > 0 && col.g > 0 && col.b > 0))
                    {
                        if (!allSearched.ContainsKey(adjacentIndex))
                        {
                            allSearched.Add(adjacentIndex, adjacentIndex);
                            pixelSearch.Enqueue(adjacentIndex);
                            // Reaching a marker queues its group's other markers, which carries
                            // the fill into separate areas of the same region.
                            if (otherRegionPixelLookup.ContainsKey(adjacentIndex))
                            {
                                for (int j = 0; j < otherRegionPixelLookup[adjacentIndex].Count; j++)
                                {
                                    pixelSearch.Enqueue(otherRegionPixelLookup[adjacentIndex][j]);
                                }
                            }
                        }
                    }
                }

                // right
                adjacentIndex = pixelIndex + 1;
                if (adjacentIndex >= 0 && adjacentIndex < count)
                {
                    Color col = texturePixels[adjacentIndex];
                    if ((fromUndo && col == currentPixelColour) || (!fromUndo && col.a == 0) || (col.r > 0 && col.g > 0 && col.b > 0))
                    {
                        if (!allSearched.ContainsKey(adjacentIndex))
                        {
                            allSearched.Add(adjacentIndex, adjacentIndex);
                            adjacentCount++;
                            pixelSearch.Enqueue(adjacentIndex);
                            if (otherRegionPixelLookup.ContainsKey(adjacentIndex))
                            {
                                for (int j = 0; j < otherRegionPixelLookup[adjacentIndex].Count; j++)
                                {
                                    pixelSearch.Enqueue(otherRegionPixelLookup[adjacentIndex][j]);
                                }
                            }
                        }
                    }
                }

                // up
                adjacentIndex = pixelIndex - textureWidth;
                // Index minus the width is the same column one row earlier; the range check stops
                // the search at the first and last rows.
                if (adjacentIndex >= 0 && adjacentIndex < count)
                {
                    Color col = texturePixels[adjacentIndex];
                    if ((fromUndo && col == currentPixelColour) || (!fromUndo && col.a == 0) || (col.r > 0 && col.g > 0 && col.b > 0))
                    {
                        if (!allSearched.ContainsKey(adjacentIndex))
                        {
                            allSearched.Add(adjacentIndex, adjacentIndex);
                            pixelSearch.Enqueue(adjacentIndex);

                            if (otherRegionPixelLookup.ContainsKey(adjacentIndex))
                            {
                                for (int j = 0; j < otherRegionPixelLookup[adjacentIndex].Count; j++)
                                {
                                    pixelSearch.Enqueue(otherRegionPixelLookup[adjacentIndex][j]);
                                }
                            }
                        }
                    }
                }

                // down
                adjacentIndex = pixelIndex + textureWidth;
                if (adjacentIndex >= 0 && adjacentIndex < count)
                {
                    Color col = texturePixels[adjacentIndex];
                    if ((fromUndo && col == currentPixelColour) || (!fromUndo && col.a == 0) || (col.r > 0 && col.g > 0 && col.b > 0))
                    {
                        if (!allSearched.ContainsKey(adjacentIndex))
                        {
                            allSearched.Add(adjacentIndex, adjacentIndex);
                            pixelSearch.Enqueue(adjacentIndex);

                            if (otherRegionPixelLookup.ContainsKey(adjacentIndex))
                            {
                                for (int j = 0; j < otherRegionPixelLookup[adjacentIndex].Count; j++)
                                {
                                    pixelSearch.Enqueue(otherRegionPixelLookup[adjacentIndex][j]);
                                }
                            }
                        }
                    }
                }
            }

            // Yields about every 0.05 s of real time so that large regions do not stall a frame;
            // game time stands still within a frame.
            if (Time.realtimeSinceStartup > nextYieldTime)
            {
                nextYieldTime = Time.realtimeSinceStartup + 0.05f;
                yield return null;
            }
        }

        // Sorts by squared distance from the tap, so the paint spreads outward as a ring. With the
        // tap at (10, 10), the pixel at (13, 14) has key 9 + 16 = 25.
        drawOrder.Sort((int indexOne, int indexTwo) =>
            {
                int oneY = indexOne / textureWidth;
                int oneX = indexOne - (oneY * textureWidth) - touchPoint.x;
                oneY -= touchPoint.y;

                int twoY = indexTwo / textureWidth;
                int twoX = indexTwo - (twoY * textureWidth) - touchPoint.x;
                twoY -= touchPoint.y;

                return ((oneX * oneX) + (oneY * oneY)).CompareTo((twoX * twoX) + (twoY * twoY));
            }
        );

        // The division is done on integers, so 1000 pixels give 100 per batch, which is about ten
        // frames. Fewer than ten pixels give zero, and the loop then yields after every pixel.
        int pixelsPerFrame = Mathf.CeilToInt(drawOrder.Count / 10);
        int frameCounter = 0;

        Vector4 pixelColour = Vector4.zero;
        float previousAlpha = -1;
        int drawCounter = 0;
        int drawCount = drawOrder.Count;

        while (drawCounter < drawCount)
        {
            int pixelIndex = drawOrder[drawCounter++];
            float alpha = texturePixels[pixelIndex].a;

            // The colour moves from InnerColour at the tap to replacementColor at the farthest
            // pixel, which produces the gradient; an undo refills flat with the stored colour.
            pixelColour = Color.Lerp(fromUndo ? replacementColor : InnerColour, replacementColor, drawCounter / (float)drawCount);

            if (previousAlpha != alpha)
            {
                pixelColour = Color.Lerp(fromUndo ? replacementColor : InnerColour, replacementColor, drawCounter / (float)drawCount);
                texturePixels[pixelIndex] = pixelColour;
                previousAlpha = alpha;
            }
            else
            {
                texturePixels[pixelIndex] = pixelColour;
            }

            // After each batch, the buffer is marked for upload and the loop waits for the frame
            // to end, so UpdateColouring shows progress in the next frame.
            if (++frameCounter > pixelsPerFrame)
            {
                frameCounter = 0;
                textureDirty = true;
                yield return new WaitForEndOfFrame();
            }

            // Marks the last partial batch for upload as well.
            if (drawCounter == drawCount)
            {
                textureDirty = true;
            }
        }
    }

    /// <summary>
    /// Holds the tap point to refill from and the colour that pixel had before the fill.
    /// </summary>
    public class UndoData
    {
        public Color pixelColour;

        public Vector2Int touchCoord = Vector2Int.zero;

        public UndoData(Vector2Int coord, Color colour)
        {
            pixelColour = colour;
            touchCoord = coord;
        }
    }

    /// <summary>
    /// Does nothing on an empty stack. Otherwise it refills from the latest tap point with its
    /// stored colour, matching pixels that equal the colour now at that point and painting them
    /// flat.
    /// </summary>
    public void Undo()
    {
        if (undoStack.Count <= 0)
        {
            return;
        }

        UndoData data = undoStack.Pop();
        StartCoroutine(FillTextureCR(data.touchCoord, data.pixelColour, true));
    }

    public void BtnBack()
    {
        PNL_Nav.Inst.BtnBack();
    }

    /// <summary>
    /// Serializable so it can be edited in the inspector; paletteColours and gradientInnerColours
    /// are parallel arrays with one entry per shade button.
    /// </summary>
    [System.Serializable]
    public class ColourPalette
    {
        public string colourName;
        public Color wheelColour;
        public Color[] paletteColours;
        public Color[] gradientInnerColours;
    }
}
