/*
 * Builds the colouring minigame. Twelve generated pictures are registered as resources and listed
 * on its manager, and a chooser screen is made. The play screen gets four colour palettes with
 * their buttons, three shade buttons, a small logo and a share button. Each picture is a drawn
 * texture with fixed outlines, scaled for the UI camera, plus a tap collider scaled for the main
 * camera, so both camera sizes are read before the pictures are made.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Bootstrap
{
    const int ColourItPictures = 12;
    /// <summary>
    /// Pictures are square, this many pixels a side.
    /// </summary>
    const int PictureSize = 128;
    // Screen pixels per picture pixel.
    const int PictureZoom = 6;

    static partial void MakeColourIt(Panel[] panels, Transform managers)
    {
        var colourIt = Add<ColourIt>("ColourIt", managers);
        // The picture is laid out for the UI camera, its tap regions for the main camera's raycast.
        float uiUnit = 2 * panels[0].GetComponentInParent<PanelManager>(true).uiCamera.orthographicSize / UnityEngine.Screen.height;
        float mainUnit = 2 * Engine.FindComponents(typeof(MainCam), true)[0].GetComponent<Camera>().orthographicSize / UnityEngine.Screen.height;
        for (int i = 0; i < ColourItPictures; i++)
        {
            var path = "ColourIt/Picture" + (i + 1);
            Engine.RegisterResource(path, ColouringPicture(i, uiUnit, mainUnit));
            // The paths run from ColourIt/Picture1 to ColourIt/Picture12.
            colourIt.colouringPaths.Add(new ColourItPath { path = path });
        }

        var select = Screen<PNL_ColourItSelect>(panels[(int)PanelID.ColourItSelect], new NavMenuPanel { showHomeButton = true, showBackButton = true });
        select.levelText.csvLineNo = (int)LocIDs.Level_Range;
        select.levelButtonPrefab = Child("ColourItButton", prefabs).AddComponent<UI_ColourItButton>();
        Fill(select.levelButtonPrefab);

        var screen = Screen<PNL_ColourIt>(panels[(int)PanelID.ColourIt], new NavMenuPanel());
        // Each hue gives a wheel colour, three palette colours and three gradient colours of
        // differing saturation and value.
        float[] hues = { 0f, 0.15f, 0.33f, 0.6f };
        screen.colourPalettes = new PNL_ColourIt.ColourPalette[hues.Length];
        screen.colourButtons = new UI_ColourButton[hues.Length];
        screen.shadeButtons = new UI_ColourButton[3];
        for (int i = 0; i < hues.Length; i++)
        {
            var palette = screen.colourPalettes[i] = new PNL_ColourIt.ColourPalette { wheelColour = Color.HSVToRGB(hues[i], 0.8f, 0.9f) };
            palette.paletteColours = new[] { Color.HSVToRGB(hues[i], 0.9f, 0.5f), Color.HSVToRGB(hues[i], 0.8f, 0.8f), Color.HSVToRGB(hues[i], 0.5f, 1f) };
            palette.gradientInnerColours = new[] { Color.HSVToRGB(hues[i], 0.4f, 0.7f), Color.HSVToRGB(hues[i], 0.3f, 1f), Color.HSVToRGB(hues[i], 0.1f, 1f) };
            screen.colourButtons[i] = ColourButton("Colour" + i, screen.transform);
        }
        for (int i = 0; i < screen.shadeButtons.Length; i++)
            screen.shadeButtons[i] = ColourButton("Shade" + i, screen.transform);

        screen.logo = new Texture2D(16, 8);
        // A checkerboard: pixels with an even x + y are opaque orange, the rest clear.
        for (int x = 0; x < 16; x++)
            for (int y = 0; y < 8; y++)
                screen.logo.SetPixel(x, y, new Color(1f, 0.5f, 0f, (x + y) % 2 == 0 ? 1f : 0f));
        var share = Add<ShareScreenButton>("ShareButton", screen.transform);
        share.screenshotText = LocIDs.Share_Message;
        Fill(share);
    }

    static UI_ColourButton ColourButton(string name, Transform parent)
    {
        var button = Add<UI_ColourButton>(name, parent);
        ((RectTransform)button.transform).sizeDelta = new Vector2(80, 80);
        Fill(button);
        return button;
    }

    // Black outlines split the picture into top-left and bottom-left (one region group), the right
    // and a small box at the top right (a group of its own, with a tap region around it).
    static GameObject ColouringPicture(int index, float uiUnit, float mainUnit)
    {
        // The vertical line moves with the index: pictures 1 to 4 split at x 56, 60, 64 and 68,
        // and the pattern repeats from picture 5.
        int split = 56 + 4 * (index % 4);
        var texture = new Texture2D(PictureSize, PictureSize);
        for (int x = 0; x < PictureSize; x++)
        {
            for (int y = 0; y < PictureSize; y++)
            {
                // A border 2 pixels thick round the edge.
                bool frame = x < 2 || y < 2 || x >= PictureSize - 2 || y >= PictureSize - 2;
                // The horizontal line at y 62-63 runs only left of the split, cutting the left
                // part into top and bottom.
                bool lines = (x >= split && x < split + 2) || (x < split && y >= 62 && y < 64);
                // Only the 2-pixel rim of the 18 x 18 square from (92, 92) to (109, 109) is drawn.
                bool box = x >= 92 && x < 110 && y >= 92 && y < 110 && (x < 94 || x >= 108 || y < 94 || y >= 108);
                if (frame || lines || box)
                    texture.SetPixel(x, y, Color.black);
            }
        }

        var root = Child("Picture" + (index + 1), prefabs);
        // One picture pixel spans PictureZoom screen pixels under the UI camera.
        root.transform.localScale = Vector3.one * PictureZoom * uiUnit;
        var picture = root.AddComponent<ColouringInDefinition>();
        picture.drawingSprite = Sprite.Create(texture, new Rect(0, 0, PictureSize, PictureSize), new Vector2(0.5f, 0.5f));
        picture.drawingRegion = Add<RawImage>("Drawing", root.transform);
        picture.gradientOverlay = Add<RawImage>("Gradient", root.transform);
        picture.drawingRegion.rectTransform.sizeDelta = picture.gradientOverlay.rectTransform.sizeDelta = new Vector2(PictureSize, PictureSize);
        // Markers are in texture pixels with y counted up from the bottom, so (20, 100) is
        // top-left and (20, 30) bottom-left, while (101, 101) lies inside the box.
        picture.regionGroups = new[]
        {
            new ColouringInDefinition.RegionGroup { regionMarkers = new[] { new Vector2(20, 100), new Vector2(20, 30) } },
            new ColouringInDefinition.RegionGroup { regionMarkers = new[] { new Vector2(101, 101) } }
        };
        picture.logoPosX = 4;
        // The logo goes at (4, 116).
        picture.logoPosY = PictureSize - 12;

        var tap = Add<BoxCollider2D>("TapRegion", root.transform);
        float ratio = mainUnit / uiUnit;
        // ratio turns the parent's UI-camera scale into main-camera scale. The offset is 101 - 64
        // = 37 picture pixels on each axis from the centre, the box's middle, and the 30 x 30
        // collider encloses the 18-pixel box.
        tap.transform.localPosition = new Vector3(101 - PictureSize / 2, 101 - PictureSize / 2, 0) * ratio;
        tap.transform.localScale = Vector3.one * ratio;
        tap.size = new Vector2(30, 30);
        // Index 1 is the second region group, the box's.
        tap.gameObject.AddComponent<ColourInTapRegion>().regionIndex = 1;
        Engine.Validate(root);
        return root;
    }
}
