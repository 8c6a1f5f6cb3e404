/*
 * Checks the colour-in picture mode. Open launches the game and starts the first picture from the
 * select screen. Tap turns a picture pixel into a screen click through the Engine's mouse input,
 * and Pixel reads the drawing texture back. The tests check region fills, undo, the shared PNG and
 * the coin reward for sharing. ReadPng decodes the file a share writes, so its pixels can be
 * compared with colours packed by Rgba.
 */
using System;
using System.IO;
using System.IO.Compression;
using DWTD4;
using UnityEngine;
using Xunit;

public class ColourItTests : GameTest
{
    // Picture 1: outlines split off top-left and bottom-left (one group), the right, and a small box at (94..107, 94..107).
    static readonly Color Clear = new Color(0, 0, 0, 0);

    void Open()
    {
        Launch();
        PanelManager.Instance.SwitchToScreen(PanelID.MainMenu, PanelID.ColourItSelect);
        Wait(0.5f);
        PNL_ColourItSelect.Inst.LevelButtonInstances[0].BtnPlayLevel();
        Wait(0.5f);
    }

    // A tap at the screen point of a picture pixel (the picture is 768 px wide at the screen's centre).
    static void Tap(int x, int y)
    {
        // Each picture pixel covers 6 screen pixels, and the +3 aims at its centre: (30, 90) →
        // (759, 699). The press lasts one frame, then the button is released.
        Engine.SetMouse(576 + x * 6 + 3, 156 + y * 6 + 3, true);
        Engine.Step(1 / 60f);
        Engine.SetMouseButton(false);
        Wait(1);
    }

    static Color Pixel(int x, int y)
    {
        return ((Texture2D)PNL_ColourIt.CurrentDrawing.drawingRegion.texture).GetPixel(x, y);
    }

    [Fact]
    public void ATapFillsItsRegionAndTheMarkersOfItsGroup()
    {
        Open();
        var shade = PNL_ColourIt.Inst.OuterColour;

        // This tap lands in the top-left outline region, which shares a group with the
        // bottom-left. Both get the shade, the black outline stays black, and the right side and
        // small box stay clear.
        Tap(30, 90);

        Assert.Equal(shade, Pixel(3, 64));
        Assert.Equal(shade, Pixel(55, 125));
        Assert.Equal(shade, Pixel(30, 10));
        Assert.Equal(Color.black, Pixel(30, 62));
        Assert.Equal(Clear, Pixel(80, 30));
        Assert.Equal(Clear, Pixel(100, 100));

        // Beside the small box, inside its tap region: snaps to the box's marker.
        Tap(90, 100);

        // Only the box's marker area is filled. The tapped pixel beside it stays clear.
        Assert.Equal(shade, Pixel(94, 107));
        Assert.Equal(Clear, Pixel(90, 100));
    }

    [Fact]
    public void UndoRefillsTheLastTappedRegionWithItsPreviousColour()
    {
        Open();
        var first = PNL_ColourIt.Inst.OuterColour;
        Tap(30, 90);
        // Choosing another colour button and tapping the same region gives that region an undo
        // step with the first colour.
        PNL_ColourIt.Inst.colourButtons[2].BtnSetColour();
        Tap(30, 90);
        Assert.NotEqual(first, Pixel(10, 120));

        // The first undo restores the first colour in both grouped regions; the second undo clears
        // them.
        PNL_ColourIt.Inst.Undo();
        Wait(1);

        Assert.Equal(first, Pixel(10, 120));
        Assert.Equal(first, Pixel(30, 10));

        PNL_ColourIt.Inst.Undo();
        Wait(1);

        Assert.Equal(Clear, Pixel(10, 120));
        Assert.Equal(Clear, Pixel(30, 10));
    }

    [Fact]
    public void TheSharedPngHoldsTheColouredPicture()
    {
        Open();
        var shade = PNL_ColourIt.Inst.OuterColour;
        Tap(80, 30);

        UnityEngine.Object.FindObjectOfType<ShareScreenButton>().ShareScreenshot();
        Wait(0.5f);

        // dataDir comes from the shared test base. NativeShare.Shared keeps each share as a
        // caption key and file path value.
        string file = Path.Combine(dataDir, "colourit.png");
        Assert.Equal(file, NativeShare.Shared[0].Value);
        Assert.StartsWith("Look what I coloured in!", NativeShare.Shared[0].Key);
        var png = ReadPng(File.ReadAllBytes(file));
        // Clear texture pixels come out white in the shared PNG, while the outline stays black.
        Assert.Equal(Rgba(shade), png(80, 30));
        Assert.Equal(Rgba(Color.white), png(30, 30));
        Assert.Equal(Rgba(Color.black), png(0, 0));
    }

    [Fact]
    public void TheShareRewardWaitsItsInterval()
    {
        Open();
        var share = UnityEngine.Object.FindObjectOfType<ShareScreenButton>();

        share.ShareScreenshot();
        Wait(0.5f);
        share.ShareScreenshot();
        Wait(0.5f);

        // Two shares within the interval both go out, but only the first pays its 250 coins.
        Assert.Equal(250, Game.TotalCoins);
        Assert.Equal(2, NativeShare.Shared.Count);

        // Sets the last share 0.1 hours past the interval, in the current culture's date format,
        // so the next share pays again.
        PlayerPrefs.SetString("LastShare", DateTime.Now.AddHours(-share.shareHourInterval - 0.1f).ToString());
        share.ShareScreenshot();
        Wait(0.5f);

        Assert.Equal(500, Game.TotalCoins);
    }

    static uint Rgba(Color c)
    {
        // Each channel is rounded to 0–255 and packed with red in the top byte and alpha in the
        // low byte: opaque black is 0x000000FF.
        return (uint)Math.Round(c.r * 255) << 24 | (uint)Math.Round(c.g * 255) << 16 | (uint)Math.Round(c.b * 255) << 8 | (uint)Math.Round(c.a * 255);
    }

    // An 8-bit RGBA PNG without filters, as the texture writes it: pixel (x, y) from the bottom-left.
    static Func<int, int, uint> ReadPng(byte[] png)
    {
        // Width and height are big-endian at bytes 16–23. That skips the 8-byte signature plus the
        // IHDR chunk's length and type fields.
        int width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
        var data = new MemoryStream();
        // Each chunk is a 4-byte length, a 4-byte type, the data and a 4-byte CRC, hence the 12 +
        // length step. Chunks whose type starts "ID" are joined into one zlib stream.
        for (int i = 8; i < png.Length; )
        {
            int length = png[i] << 24 | png[i + 1] << 16 | png[i + 2] << 8 | png[i + 3];
            if (png[i + 4] == 'I' && png[i + 5] == 'D')
                data.Write(png, i + 8, length);
            i += 12 + length;
        }
        data.Position = 0;
        var raw = new MemoryStream();
        new ZLibStream(data, CompressionMode.Decompress).CopyTo(raw);
        var bytes = raw.ToArray();
        return (x, y) =>
        {
            // Each row holds one filter byte, which is skipped, then 4 bytes per pixel. Rows run
            // top-first, so y is flipped. At width and height 128, pixel (0, 0) is at 127 × 513 +
            // 1.
            int o = (height - 1 - y) * (1 + width * 4) + 1 + x * 4;
            return (uint)bytes[o] << 24 | (uint)bytes[o + 1] << 16 | (uint)bytes[o + 2] << 8 | bytes[o + 3];
        };
    }
}
