/*
 * Sets up the draw-in minigame. It builds the manager with coin and material settings and twelve
 * staircase drawings registered as resources, then the chooser screen with a button prefab. The
 * play screen follows, with its end-of-round parts moved under one container. The names of
 * DrawIn.Rating drive several lists: the rating materials and the text popups take one entry per
 * name in the enum's order, and the four effects are named from the second name on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Bootstrap
{
    const int DrawInCount = 12;

    // The draw-in minigame: its manager with the drawings (registered as resources), the chooser
    // and the play screen.
    static partial void MakeDrawIn(Panel[] panels, Transform managers)
    {
        var drawIn = Add<DrawIn>("DrawIn", managers);
        drawIn.coinsPerStar = new[] { 0, 10, 20, 30, 50 };
        // These materials are made with a null shader and are only named.
        drawIn.dottedLineMaterial = new Material((Shader)null) { name = "DottedLine" };
        drawIn.outlineMaterial = new Material((Shader)null) { name = "Outline" };
        drawIn.dottedLineScale = 0.1f;
        drawIn.dottedLineSpeed = 1f;
        var ratings = Enum.GetNames(typeof(DrawIn.Rating));
        drawIn.ratingMaterials = Array.ConvertAll(ratings, r => new Material((Shader)null) { name = r });
        drawIn.lineGrowthSpeed = 1f;
        drawIn.perfectLeeway = 0.1f;
        for (int i = 0; i < DrawInCount; i++)
        {
            drawIn.drawingPaths.Add(new DrawPath { path = "DrawIn/Drawing_" + (i + 1) });
            // Drawing i + 1 gets i + 2 steps, so Drawing_1 has 2 and Drawing_12 has 13.
            Engine.RegisterResource(drawIn.drawingPaths[i].path, MakeDrawing("Drawing_" + (i + 1), i + 2));
        }

        var select = Screen<PNL_DrawInSelect>(panels[(int)PanelID.DrawInSelect], new NavMenuPanel { showBackButton = true, showHomeButton = true });
        select.levelText.csvLineNo = (int)LocIDs.Level_Range;
        var button = Child("UI_DrawInButton", prefabs).AddComponent<UI_DrawInButton>();
        Fill(button);
        button.objectHolder.sizeDelta = new Vector2(2, 2);
        button.starFills = new GameObject[3];
        for (int i = 0; i < 3; i++)
            button.starFills[i] = Label(Child("Star" + (i + 1), button.transform), "*").gameObject;
        button.lockedStateObjects = new[] { Label(Child("Locked", button.transform), "Locked").gameObject };
        select.levelButtonPrefab = button;

        var play = Screen<PNL_DrawIn>(panels[(int)PanelID.DrawIn], new NavMenuPanel(), "coinsEarnedText");
        play.playerLine = Add<LineRenderer>("PlayerLine", play.transform);
        play.levelText.csvLineNo = (int)LocIDs.Level_Number;
        play.finishPos = new Vector2(0, 1);
        play.wrapDelay = 0.2f;
        var eor = play.mainEorContainer.transform;
        // Parented under the end-of-round container, so they are shown and hidden with it.
        play.starContainer.transform.SetParent(eor, false);
        play.failContainer.transform.SetParent(eor, false);
        play.nextButton.transform.SetParent(eor, false);
        foreach (var part in new Component[] { play.prizeSlider, play.currentPrizeLevelText, play.nextPrizeLevelText })
            part.transform.SetParent(eor, false);
        Label(Child("Failed", play.failContainer.transform), "Try again");
        play.coinsEarnedText = Add<Text>("CoinsEarned", Child("CoinsEarnedDisplay", play.starContainer.transform).transform);
        play.bonusStarButtons = new GameObject[3];
        play.starFillAnims = new Animator[3];
        for (int i = 0; i < 3; i++)
        {
            play.starFillAnims[i] = Label(Child("Star" + (i + 1), play.starContainer.transform), "*").gameObject.AddComponent<Animator>();
            play.bonusStarButtons[i] = Label(Child("BonusStar" + (i + 1), play.starContainer.transform), "+1 star (video)").gameObject;
            // The bonus star buttons start hidden.
            play.bonusStarButtons[i].SetActive(false);
        }
        play.textPopups = Array.ConvertAll(ratings, r => Label(Child(r, eor), r).gameObject);
        play.eorPfx = new GameObject[4];
        for (int i = 0; i < play.eorPfx.Length; i++)
            play.eorPfx[i] = Child("Pfx_" + ratings[i + 1], eor);
        play.flyoutPrefab = Prefab("DrawInCoinFlyout").AddComponent<PooledObject>();
    }

    // A staircase of unit steps, right then up, centred; its length is the number of steps.
    static GameObject MakeDrawing(string name, int steps)
    {
        var go = Child(name, prefabs);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(4, 4);
        go.AddComponent<Image>().sprite = blank;
        var drawing = go.AddComponent<DrawInDefinition>();
        drawing.verts = new Vector2[steps + 1];
        // The integer division happens before the vector is made: 3 steps give ((3 + 1) / 2, 3 /
        // 2) / 2 = (1, 0.5).
        var centre = new Vector2((steps + 1) / 2, steps / 2) / 2;
        for (int i = 1; i <= steps; i++)
            drawing.verts[i] = drawing.verts[i - 1] + (i % 2 == 1 ? Vector2.right : Vector2.up);
        for (int i = 0; i <= steps; i++)
            drawing.verts[i] -= centre;
        // Each step has unit length, so the total length is the step count.
        drawing.totalLength = steps;
        drawing.lineRenderers = new[] { Add<LineRenderer>("Outline", go.transform), Add<LineRenderer>("Guide", go.transform) };
        foreach (var line in drawing.lineRenderers)
        {
            // Both renderers get every vertex, as a Vector3 with z 0.
            line.positionCount = drawing.verts.Length;
            line.SetPositions(Array.ConvertAll(drawing.verts, v => (Vector3)v));
        }
        return go;
    }
}
