// Stands in for UnityEngine.Texture, Texture2D, RenderTexture, Cubemap and Sprite: pixel arrays, real PNG/JPG coding.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum CubemapFace { Unknown = -1, PositiveX = 0, NegativeX = 1, PositiveY = 2, NegativeY = 3, PositiveZ = 4, NegativeZ = 5 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;

        internal Texture() { }

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;
        TextureFormat m_Format;
        bool m_Mipmap;

        internal Texture2D() : this(2, 2) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width; m_Height = height; m_Format = format; m_Mipmap = mipmap;
            m_Pixels = new Color32[width * height];
        }

        public int mipmapCount
        {
            get { return m_Mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2)) : 1; }
        }

        public Color[] GetPixels()
        {
            Color[] c = new Color[m_Pixels.Length];
            for (int i = 0; i < c.Length; i++) c[i] = m_Pixels[i];
            return c;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < colors.Length; i++)
            {
                Color32 p = colors[i];
                if (m_Format == TextureFormat.RGB24) p.a = 255;
                m_Pixels[i] = p;
            }
        }

        /// <summary>
        /// Uploads nothing here; Unity sends the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        // The camera renders nothing, so what is read is opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x, py = destY + y;
                    if (px >= 0 && py >= 0 && px < m_Width && py < m_Height) m_Pixels[py * m_Width + px] = new Color32(0, 0, 0, 255);
                }
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (image == null) return false;
            bool jpg = data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8;
            m_Width = image.Width; m_Height = image.Height;
            m_Format = jpg ? TextureFormat.RGB24 : TextureFormat.ARGB32;
            m_Pixels = new Color32[m_Width * m_Height];
            for (int y = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    int s = ((m_Height - 1 - y) * m_Width + x) * 4;
                    m_Pixels[y * m_Width + x] = new Color32(image.Data[s], image.Data[s + 1], image.Data[s + 2], image.Data[s + 3]);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            bool alpha = m_Format != TextureFormat.RGB24;
            using (MemoryStream ms = new MemoryStream())
            {
                new ImageWriter().WritePng(RowsTopFirst(alpha), m_Width, m_Height, alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
                return ms.ToArray();
            }
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int quality)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new ImageWriter().WriteJpg(RowsTopFirst(false), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, Mathf.Clamp(quality, 1, 100));
                return ms.ToArray();
            }
        }

        // Unity keeps the bottom row first; image files keep the top row first.
        byte[] RowsTopFirst(bool alpha)
        {
            int n = alpha ? 4 : 3, i = 0;
            byte[] d = new byte[m_Width * m_Height * n];
            for (int y = m_Height - 1; y >= 0; y--)
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 p = m_Pixels[y * m_Width + x];
                    d[i++] = p.r; d[i++] = p.g; d[i++] = p.b;
                    if (alpha) d[i++] = p.a;
                }
            return d;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored here; Unity gives the texture a depth buffer of that many
        /// bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }

        public static RenderTexture active { get; set; }
    }

    public class Cubemap : Texture
    {
        public Cubemap(int size, TextureFormat format, bool mipmap) { m_Width = size; m_Height = size; }

        // The camera renders nothing, so each face is opaque black.
        public Color[] GetPixels(CubemapFace face)
        {
            Color[] c = new Color[m_Width * m_Height];
            for (int i = 0; i < c.Length; i++) c[i] = Color.black;
            return c;
        }
    }

    public class Sprite : Object
    {
        Texture2D m_Texture;

        internal Sprite() { }

        public Texture2D texture { get { return m_Texture ?? (m_Texture = new Texture2D()); } }
        public Rect rect { get { return new Rect(0f, 0f, texture.width, texture.height); } }
    }
}
