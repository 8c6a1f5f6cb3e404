/*
 * Describes one colouring-in picture: the sprite shown in drawingRegion, a gradient overlay, and
 * groups of region marker points in the drawing's pixel coordinates. GetImage combines the current
 * drawing texture with the overlay, stamps the logo from PNL_ColourIt.Inst at logoPosX, logoPosY
 * and returns PNG bytes. In the editor, OnValidate keeps the RawImage texture matched to
 * drawingSprite, and the gizmos draw each marker as a sphere coloured by its group.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Scripting;

public class ColouringInDefinition : MonoBehaviour
{
    public Sprite drawingSprite;
    public RawImage drawingRegion;
    public RawImage gradientOverlay;
    public RegionGroup[] regionGroups;
    public int logoPosX = 10;
    public int logoPosY = 436;

    public Dictionary<int, List<int>> OtherRegionPixelLookup { get; private set; }

    [Header("Debug")]
    public float debugSphereDist;
    public float debugSphereRad;

    void OnValidate()
    {
        if (drawingSprite)
        {
            drawingRegion.texture = drawingSprite.texture;
        }
    }

    public byte[] GetImage()
    {
        // Pixels are read from the RawImage textures, so both must be readable. The overlay needs
        // at least as many pixels as the drawing, because both arrays are read with the same index
        // i.
        var tex = (Texture2D)drawingRegion.texture;
        var pixels = tex.GetPixels();

        var gradientPixels = ((Texture2D)gradientOverlay.texture).GetPixels();
        var otherPixels = new Color[pixels.Length];

        for (int i = 0; i < pixels.Length; i++)
        {
            // Fully transparent pixels are treated as white before the gradient is subtracted.
            if (pixels[i].a <= 0.001f)
            {
                otherPixels[i] = Color.white - gradientPixels[i];
            }
            else
            {
                otherPixels[i] = pixels[i] - gradientPixels[i];
            }
        }

        //Write logo
        for (int x = 0; x < PNL_ColourIt.Inst.logo.width; x++)
        {
            for (int y = 0; y < PNL_ColourIt.Inst.logo.height; y++)
            {
                var current = PNL_ColourIt.Inst.logo.GetPixel(x, y);
                // Row-major index counted from the bottom-left. With a 512-wide texture, logo
                // pixel (0,0) at the default offset lands at 10 + 512 × 436 = 223242. The logo
                // must fit inside the texture at that offset.
                var index = x + logoPosX + (tex.width * (y + logoPosY));

                // Blends by the logo pixel's alpha, then forces full opacity.
                otherPixels[index] = EdUtils.SetAlpha(Color.Lerp(otherPixels[index], current, current.a), 1);
            }
        }

        var newTex = new Texture2D(tex.width, tex.height, tex.format, false);
        newTex.SetPixels(otherPixels);
        newTex.Apply();

        var bytes = newTex.EncodeToPNG();
        Destroy(newTex);

        return bytes;
    }

    void OnDrawGizmos()
    {
        var spriteRect = PNL_ColourIt.SpriteToScreenRect(gradientOverlay.rectTransform, FindObjectOfType<PanelManager>().GetComponentInChildren<Camera>());

        for (int i = 0; i < regionGroups.Length; i++)
        {
            // Hue advances in twelfths, so group 12 repeats the colour of group 0.
            Gizmos.color = Color.HSVToRGB(i / 12f, 1, 1);

            for (int j = 0; j < regionGroups[i].regionMarkers.Length; j++)
            {
                // Maps marker pixel coordinates proportionally onto the overlay's screen rect at
                // depth debugSphereDist; a marker at half the texture width lands halfway across.
                // The point is then converted to world space through Camera.main.
                var point = new Vector3
                (
                    (regionGroups[i].regionMarkers[j].x / drawingSprite.texture.width) * (spriteRect.max.x - spriteRect.min.x) + spriteRect.min.x,
                    (regionGroups[i].regionMarkers[j].y / drawingSprite.texture.height) * (spriteRect.max.y - spriteRect.min.y) + spriteRect.min.y,
                    debugSphereDist
                );

                Gizmos.DrawSphere(Camera.main.ScreenToWorldPoint(point), debugSphereRad);
            }
        }
    }

    [System.Serializable]
    public struct RegionGroup
    {
        public Vector2[] regionMarkers;
    }
}
