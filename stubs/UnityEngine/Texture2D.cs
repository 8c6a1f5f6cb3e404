// Stand-in for the Unity engine's Texture2D: a texture that really holds its pixels (no GPU side).
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Pixels live only in a managed Color array that Apply and ReadPixels leave as they are.
    /// EncodeToPNG builds the file by hand: it writes rows top-down, each behind a zero filter
    /// byte, compresses them with zlib, and wraps them in IHDR, IDAT and IEND chunks with a
    /// table-driven CRC. The output is always 8-bit RGBA, whatever format was chosen.
    /// </summary>
    public enum TextureFormat
    {
        ARGB32 = 5,
        RGBA32 = 4
    }

    public class Texture2D : Texture
    {
        // Row by row from the bottom-left, as the engine orders them.
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored, so no mip levels exist, unlike Unity, which allocates them when it
        /// is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color[width * height];
        }

        public TextureFormat format { get; private set; }

        /// <summary>Coordinates outside the texture repeat it.</summary>
        public Color GetPixel(int x, int y)
        {
            int w = width, h = height;
            x = ((x % w) + w) % w;
            y = ((y % h) + h) % h;
            return pixels[y * w + x];
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        /// <summary>Pixels outside the texture are ignored.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            int w = width, h = height;
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            pixels[y * w + x] = color;
        }

        public void SetPixels(Color[] colors)
        {
            System.Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>Uploads to the GPU in the engine; the pixels here are already live.</summary>
        public void Apply()
        {
        }

        /// <summary>Reads from the active render target in the engine; nothing renders here, so the pixels stay.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
        }

        /// <summary>An 8-bit RGBA PNG of the pixels (top row first, as PNG stores them).</summary>
        public byte[] EncodeToPNG()
        {
            int w = width, h = height;
            var raw = new byte[h * (1 + w * 4)];
            int o = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[o++] = 0; // filter: none
                for (int x = 0; x < w; x++)
                {
                    Color c = pixels[y * w + x];
                    raw[o++] = ToByte(c.r);
                    raw[o++] = ToByte(c.g);
                    raw[o++] = ToByte(c.b);
                    raw[o++] = ToByte(c.a);
                }
            }

            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true))
                {
                    z.Write(raw, 0, raw.Length);
                }
                compressed = ms.ToArray();
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            WriteBigEndian(ihdr, 0, (uint)w);
            WriteBigEndian(ihdr, 4, (uint)h);
            ihdr[8] = 8; // bit depth
            ihdr[9] = 6; // colour type: RGBA
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", compressed);
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte ToByte(float f)
        {
            return (byte)System.Math.Round(Mathf.Clamp01(f) * 255f);
        }

        static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var header = new byte[8];
            WriteBigEndian(header, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) header[4 + i] = (byte)type[i];
            s.Write(header, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc32(header, 4, 4, 0xFFFFFFFFu);
            crc = Crc32(data, 0, data.Length, crc) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteBigEndian(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        static uint[] crcTable;

        static uint Crc32(byte[] data, int offset, int count, uint crc)
        {
            if (crcTable == null)
            {
                crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    crcTable[n] = c;
                }
            }
            for (int i = offset; i < offset + count; i++) crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
