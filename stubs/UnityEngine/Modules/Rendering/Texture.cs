// Stand-in for Unity's Texture, Texture2D, RenderTexture and Sprite (not the engine): sizes and pixels real, PNG encoded and decoded for real.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { format = textureFormat; Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        public TextureFormat format { get; private set; }

        void Resize(int w, int h)
        {
            base.width = Math.Max(0, w);
            base.height = Math.Max(0, h);
            pixels = new Color[base.width * base.height];
        }

        public Color GetPixel(int x, int y)
        {
            if (pixels.Length == 0) return new Color(0f, 0f, 0f, 0f);
            // Out-of-range coordinates are clamped here regardless of wrap mode, while Unity
            // repeats or clamps them by the texture's wrapMode.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(a, b, fy);
        }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        /// <summary>
        /// There are no mip levels: any miplevel reads the full-size pixels, where Unity returns
        /// that smaller level.
        /// </summary>
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        /// <summary>
        /// Any miplevel writes the full-size pixels.
        /// </summary>
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < colors.Length && i < pixels.Length; i++) pixels[i] = colors[i];
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        // Copies from RenderTexture.active (a render texture keeps the pixels put in it; nothing is drawn).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // With no active render texture every pixel becomes black here, where Unity reads from
            // the screen.
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, rt != null ? rt.GetPixel((int)source.x + x, (int)source.y + y) : Color.black);
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            Put32(ihdr, 0, (uint)width); Put32(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // No JPEG codec here: the pixels are written losslessly as PNG, which LoadImage reads back.
        public byte[] EncodeToJPG() { return EncodeToPNG(); }

        // Decodes 8-bit non-interlaced PNG (grey, grey+alpha, RGB, RGBA); other data leaves the texture as it is.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80) return false;
            int w = 0, h = 0, type = 0, pos = 8;
            var idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = (int)Get32(data, pos);
                string kind = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (kind == "IHDR")
                {
                    w = (int)Get32(data, pos + 8); h = (int)Get32(data, pos + 12); type = data[pos + 17];
                    if (data[pos + 16] != 8 || data[pos + 20] != 0 || type == 3) return false;
                }
                else if (kind == "IDAT") idat.Write(data, pos + 8, len);
                else if (kind == "IEND") break;
                pos += 12 + len;
            }
            int bpp = type == 6 ? 4 : type == 2 ? 3 : type == 4 ? 2 : 1, stride = w * bpp;
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
            byte[] src = raw.ToArray();
            if (src.Length < h * (stride + 1)) return false;
            byte[] prev = new byte[stride], cur = new byte[stride];
            Resize(w, h);
            for (int y = 0; y < h; y++)
            {
                int f = src[y * (stride + 1)];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0, x = src[y * (stride + 1) + 1 + i];
                    int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                    cur[i] = (byte)(f == 1 ? x + a : f == 2 ? x + b : f == 3 ? x + (a + b) / 2 : f == 4 ? x + (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : x);
                }
                for (int x = 0; x < w; x++)
                {
                    int o = x * bpp;
                    byte r = cur[o], g = bpp >= 3 ? cur[o + 1] : r, bl = bpp >= 3 ? cur[o + 2] : r;
                    byte al = bpp == 4 ? cur[o + 3] : bpp == 2 ? cur[o + 1] : (byte)255;
                    pixels[(h - 1 - y) * w + x] = new Color32(r, g, bl, al);
                }
                var t = prev; prev = cur; cur = t;
            }
            return true;
        }

        static void Put32(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static uint Get32(byte[] b, int o) { return (uint)(b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]); }

        static void Chunk(Stream s, string kind, byte[] body)
        {
            byte[] head = new byte[8];
            Put32(head, 0, (uint)body.Length);
            System.Text.Encoding.ASCII.GetBytes(kind, 0, 4, head, 4);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + body.Length; i++)
            {
                crc ^= i < 8 ? head[i] : body[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            byte[] tail = new byte[4];
            Put32(tail, 0, ~crc);
            s.Write(head, 0, 8); s.Write(body, 0, body.Length); s.Write(tail, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        Color[] pixels;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        internal Color GetPixel(int x, int y)
        {
            if (pixels == null || x < 0 || y < 0 || x >= width || y >= height) return Color.black;
            return pixels[y * width + x];
        }
        public bool Create() { pixels = new Color[width * height]; return true; }
        public void Release() { pixels = null; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            // Only texture and rect are kept; pivot, pixelsPerUnit, extrude and meshType are
            // ignored, unlike Unity, which builds the sprite from them.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBAFloat = 20 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, DefaultHDR = 9 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
}
