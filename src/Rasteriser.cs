/*
 * Software rasteriser over a copy of a texture's pixels: drawing writes into Pixels, and
 * WriteTexture pushes them back to the texture. Triangles are filled by tracing each edge into a
 * per-row leftmost and rightmost x table (contourX), then filling each row's span. Every SetPixel
 * call raises PixelPainted, even for coordinates outside the texture.
 */
using System;
using UnityEngine;
public class Rasteriser
{
    Texture2D texture;
    /// <summary>
    /// One row per texture line; column 0 holds the leftmost x traced on that row, column 1 the
    /// rightmost.
    /// </summary>
    int[,] contourX;

    public Color[] Pixels { get; private set; } 

    public event Action<int, int> PixelPainted;

	public Rasteriser(Texture2D texture)
	{
        this.texture = texture;
        Pixels = texture.GetPixels();
        contourX = new int[texture.height, 2];
	}

	public void WriteTexture()
	{
        texture.SetPixels(Pixels);
        texture.Apply();
	}

    public void SetPixel(int x, int y, Color color)
    {
        if (x >= 0 && y >= 0 && x < texture.width && y < texture.height)
        {
            // GetPixels returns rows one after another, so the index is x plus y times width; for
            // example (3,2) on a 10-wide texture is 23.
            Pixels[x + y * texture.width] = color;
        }
        PixelPainted?.Invoke(x, y);
    }

    public void DrawCircle(Vector2Int center, int r, Color color)
    {
        int x1;
        int x2;
        int y1;
        int y2;
        int ych;

        for (int x = 0; x <= r; ++x)
        {
            // Half-height of the circle at column offset x, rounded up: for r=5, x=3 gives
            // sqrt(16)=4, so rows -4 to 4 are filled, mirrored into all four quadrants.
            ych = (int)Mathf.Ceil(Mathf.Sqrt(r * r - x * x));
            for (int y = 0; y <= ych; ++y)
            {
                x1 = center.x + x;
                x2 = center.x - x;
                y1 = center.y + y;
                y2 = center.y - y;
                SetPixel(x1, y1, color);
                SetPixel(x2, y1, color);
                SetPixel(x1, y2, color);
                SetPixel(x2, y2, color);
            }
        }
    }

	public void DrawTriangle(Vector2Int p0, Vector2Int p1, Vector2Int p2, Color color)
	{
        for (int i = 0; i < texture.height; ++i)//anulowanie tablicy
        {
            // Resets each row to an empty span (min above max) so rows the triangle misses fail
            // the check below and are skipped.
            contourX[i, 0] = Int32.MaxValue;
            contourX[i, 1] = Int32.MinValue;
        }
        ScanLine(p0, p1);
        ScanLine(p1, p2);
        ScanLine(p2, p0);
        for (int i = 0; i < texture.height; ++i)//rysowanie boków wielokąta 		
        {
            if (contourX[i, 1] >= contourX[i, 0])	//co najmniej jeden piksel z prawej strony lewej
            {
                int xl = contourX[i, 0]; //lewa krawędź
                int count = 1 + contourX[i, 1] - contourX[i, 0];
                while (count-- > 0)
                    SetPixel(xl++, i, color);
            }
        }
    }

	public void Clear(Color color)
	{
        for (int i = 0; i < Pixels.Length; ++i)
        {
            Pixels[i] = color;
        }
	}

	private void ScanLine(Vector2Int p1, Vector2Int p2)	
	{
		int dx, dy;
		int odx, ody;
		int sdx, sdy;
		
		dx = p2.x - p1.x;
		dy = p2.y - p1.y;
		
		sdx = dx > 0 ? 1 : (dx < 0 ? -1 : 0);
		sdy = dy > 0 ? 1 : (dy < 0 ? -1 : 0);
		
		int stepX, x;
		int temp, y;
		int stepY;
		
		odx = Mathf.Abs(dx);
		ody = Mathf.Abs(dy);

		stepX = sdx; stepY = 0;
		
		// Makes the longer axis the major one; stepX or stepY then gives the straight step along
		// it.
		if (odx < ody)
        {
			odx = Mathf.Abs(dy);
			ody = Mathf.Abs(dx);
			stepX = 0; stepY = sdy;
		}
		
		x = p1.x;
		y = p1.y;
		
		int counter;				
		// Error accumulator: each time it reaches the major length, the step is diagonal instead
		// of straight.
		temp = ody/2;
		for (counter = odx + 1; counter > 0; counter--)		
		{
			if ((y >= 0) && (y <= texture.height - 1))		//sprawdzenie czy zachodzi indeks tablicy
			{
				if (x < contourX[y, 0])  
					contourX[y, 0] = x;
				if (x > contourX[y, 1])
					contourX[y, 1] = x;
			}
			
			temp += ody;						//przygotowanie następnego pixela			
			if (temp < odx)
			{
				x += stepX;
				y += stepY;
			}
			else
			{
				temp -= odx;
				x += sdx;
				y += sdy;
			}
		}
	}
}
