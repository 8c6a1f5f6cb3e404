/*
 * Turns a drawing template into dotted guide lines and later into a rating view. Init hides the
 * template Image and makes each LineRenderer a dotted line whose tiling matches its length.
 * AnimateLines scrolls the dots each frame. SetRatingState shows the Image with the rating's
 * material and restyles the lines as outlines. All settings come from DrawIn.Inst, and Init must
 * run before SetRatingState because it caches the Image.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using UnityEngine.Scripting;

public class DrawInDefinition : PooledObject
{
    public bool reverse;
    public int startVertOffset;
    public LineRenderer[] lineRenderers;
    public PolygonCollider2D polygonCollider;

    [HideInInspector]
    public Vector2[] verts;

    [HideInInspector]
    public float totalLength;   

    Image image;

    internal void Init()
    {
        image = GetComponent<Image>();
        image.enabled = false;

        for (int i = 0; i < lineRenderers.Length; i++)
        {
            lineRenderers[i].enabled = true;
            lineRenderers[i].startWidth = DrawIn.Inst.lineWidth;
            lineRenderers[i].endWidth = DrawIn.Inst.lineWidth;
            lineRenderers[i].material = DrawIn.Inst.dottedLineMaterial;

            // Sums the line's segment lengths so the texture repeats once per dottedLineScale of
            // length; a line of length 2 with scale 0.5 gets tiling 4.
            float lineLength = 0;

            for (int j = 1; j < lineRenderers[i].positionCount; j++)
            {
                lineLength += (lineRenderers[i].GetPosition(j) - lineRenderers[i].GetPosition(j - 1)).magnitude;
            }

            // Renderer.material returns this renderer's own material instance, so the tiling set
            // here does not affect other lines.
            lineRenderers[i].material.SetTextureScale("_MainTex", new Vector2(lineLength / DrawIn.Inst.dottedLineScale, 1));
        }
    }

    public void AnimateLines()
    {
        //Dotted line offset
        for (int i = 0; i < lineRenderers.Length; i++)
        {
            var currentOffset = lineRenderers[i].material.GetTextureOffset("_MainTex").x;

            currentOffset -= DrawIn.Inst.dottedLineSpeed * Time.deltaTime;

            lineRenderers[i].material.SetTextureOffset("_MainTex", new Vector2(currentOffset, 0));
        }
    }

    internal void SetRatingState(int rating, bool isMenu)
    {
        // Ratings 1 to 4 show the Image; TooShort (0) and TooLong (5) hide it, but ratingMaterials
        // still needs an entry for every rating passed in.
        var badState = rating > 0 && rating < 5;

        image.enabled = badState;

        image.material = DrawIn.Inst.ratingMaterials[rating];

        for (int i = 0; i < lineRenderers.Length; i++)
        {
            // Great and Perfect hide the guide lines.
            lineRenderers[i].enabled = rating != (int)DrawIn.Rating.Great && rating != (int)DrawIn.Rating.Perfect;
            lineRenderers[i].startColor = DrawIn.Inst.ratingColors[0];
            lineRenderers[i].endColor = DrawIn.Inst.ratingColors[0];
            lineRenderers[i].material = DrawIn.Inst.outlineMaterial;

            // Menu views always use menuOutlineWidth. In play, only Poor and Good switch to
            // badStateOutlineWidth; other ratings keep the width Init set.
            if (isMenu)
            {
                lineRenderers[i].startWidth = DrawIn.Inst.menuOutlineWidth;
                lineRenderers[i].endWidth = DrawIn.Inst.menuOutlineWidth;
            }
            else if (rating > 0 && rating < (int)DrawIn.Rating.Great)
            {
                lineRenderers[i].startWidth = DrawIn.Inst.badStateOutlineWidth;
                lineRenderers[i].endWidth = DrawIn.Inst.badStateOutlineWidth;
            }
        }
    }
}
