// Stand-in for the engine's asset types (Texture, Texture2D, RenderTexture, Shader, Material, AudioClip,
// TextAsset, AssetBundle, AssetBundleRequest): blank placeholders that hold what is set on them; a
// RenderTexture keeps the pixels a camera rendered into it (see Camera.Render, GL).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Textures keep one Color per pixel at index y * width + x, with row 0 at the bottom.
    /// Texture2D.ReadPixels copies from the RenderTexture that is active at the time. EncodeToPNG
    /// writes the rows top-down as an 8-bit RGBA PNG. Bundles, shaders and calls that would upload
    /// to the GPU return placeholders or do nothing.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            m_Pixels = new Color[width * height];
        }
        public TextureFormat format { get; private set; }

        public Color GetPixel(int x, int y)
        {
            // Coordinates are always clamped here, whatever wrapMode says, whereas Unity repeats
            // them when wrapMode is Repeat.
            x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
            return m_Pixels.Length == 0 ? Color.clear : m_Pixels[y * width + x];
        }
        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c; }
        /// <summary>Copies from RenderTexture.active; the screen itself is never drawn, so without one the pixels are clear.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, from != null ? from.GetPixel((int)source.x + x, (int)source.y + y) : Color.clear);
        }
        /// <summary>
        /// Apply and Compress do nothing here; in Unity, Apply uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Compress(bool highQuality) { }

        /// <summary>An RGBA PNG of the pixels (rows bottom-up as the engine stores them).</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_Pixels[y * width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)width); BigEndian(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            byte[] tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        readonly Color[] m_Pixels;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; m_Pixels = new Color[width * height]; }
        internal Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? m_Pixels[y * width + x] : Color.clear; }
        internal void Fill(Color c) { FillRect(0, 0, width, height, c); }
        /// <summary>Pixels [x0, x1) x [y0, y1), clipped to the texture.</summary>
        internal void FillRect(int x0, int y0, int x1, int y1, Color c)
        {
            for (int y = Math.Max(0, y0); y < Math.Min(height, y1); y++)
                for (int x = Math.Max(0, x0); x < Math.Min(width, x1); x++) m_Pixels[y * width + x] = c;
        }
        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        /// <summary>
        /// GetTemporary always makes a new texture and ReleaseTemporary does nothing, unlike Unity,
        /// which pools temporary textures.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, where Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        public Material(Shader shader) { this.shader = shader; color = Color.white; }
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }
        public void CopyPropertiesFromMaterial(Material mat)
        {
            mainTexture = mat.mainTexture; color = mat.color;
            foreach (KeyValuePair<string, float> p in mat.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector4> p in mat.m_Vectors) m_Vectors[p.Key] = p.Value;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    /// <summary>No bundles are ever loaded (WWW.assetBundle is null), so these are never reached with content.</summary>
    public class AssetBundle : Object
    {
        public T LoadAsset<T>(string name) where T : Object { return null; }
        public Object LoadAsset(string name, Type type) { return null; }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(); }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get { return null; } }
    }
}
