// Stands in for Unity's asset types (text, textures, sprites, materials, clips, bundles), WWW, attributes and Android bridges.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true).ReadToEnd(); } }
        public override string ToString() { return text; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;

        internal Texture2D() : this(100, 100) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// format and mipmap are ignored: every texture holds full Color pixels, whatever format
        /// Unity would use.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        Color[] Pixels { get { return m_Pixels ?? (m_Pixels = new Color[width * height]); } }
        internal override Object CloneAsset()
        {
            var c = (Texture2D)base.CloneAsset();
            c.m_Pixels = (Color[])m_Pixels?.Clone();
            return c;
        }

        bool Inside(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height; }
        /// <summary>
        /// Outside the texture this gives transparent black, where Unity clamps or repeats the
        /// coordinates by wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return Inside(x, y) ? Pixels[y * width + x] : new Color(0, 0, 0, 0); }
        public void SetPixel(int x, int y, Color color) { if (Inside(x, y)) Pixels[y * width + x] = color; }
        public Color[] GetPixels() { return GetPixels(0, 0, width, height); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        // Nothing is rendered: what is read from the screen is opaque black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, new Color(0, 0, 0, 1));
        }
        /// <summary>
        /// Nothing is uploaded; Unity's Apply sends pixel changes to the GPU, while here SetPixel
        /// and SetPixels already took effect.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = GetPixel(x, y);
                    foreach (var v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255));
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(buf, data.Length);
            s.Write(buf);
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            s.Write(body);
            uint crc = 0xffffffff;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(buf, ~crc);
            s.Write(buf);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public bool isPowerOfTwo { get; set; }
        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    public class Sprite : Object
    {
        Texture2D m_Texture;
        public Texture2D texture { get { return m_Texture ?? (m_Texture = new Texture2D { m_Name = name }); } }
        public Rect rect { get; private set; } = new Rect(0, 0, 100, 100);

        /// <summary>
        /// pivot and pixelsPerUnit are ignored here, unlike Unity, which stores them on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { m_Texture = texture, rect = rect, m_Name = texture.name };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, while Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { m_Name = name }; }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            m_Name = source.name;
            shader = source.shader; color = source.color; mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Always 0 here, unlike Unity, which gives the clip's length in seconds.
        /// </summary>
        public float length { get { return 0f; } }
    }

    public class AnimationClip : Object { }

    public class ScriptableObject : Object { }

    public class Font : Object { }
    public class Mesh : Object { }
    public class Terrain : Behaviour { }

    public class AssetBundle : Object
    {
        internal byte[] m_Data;
        /// <summary>
        /// Any non-null bytes give a bundle without being checked, where Unity returns null for
        /// data that is not a bundle.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return binary == null ? null : new AssetBundle { m_Data = binary, m_Name = "bundle" }; }
        public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? new AssetBundle { m_Data = File.ReadAllBytes(path), m_Name = Path.GetFileName(path) } : null; }
        /// <summary>
        /// Always null here, whereas Unity returns the named asset from the bundle.
        /// </summary>
        public Object LoadAsset(string name) { return null; }
        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
    }

    // Reads local files at once; only 127.0.0.1/localhost is reached over HTTP.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient();
        volatile bool m_Done;
        AssetBundle m_Bundle;

        public string url { get; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : 0f; } }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
        public AssetBundle assetBundle { get { return m_Bundle ?? (m_Bundle = AssetBundle.LoadFromMemory(bytes)); } }
        /// <summary>
        /// The downloaded bytes are not decoded: each read gives a new blank 100 by 100 texture,
        /// where Unity returns the image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D { m_Name = Path.GetFileNameWithoutExtension(url) }; } }
        public override bool keepWaiting { get { return !m_Done; } }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.IsFile) { ReadFile(uri?.LocalPath ?? url); return; }
            if (!uri.IsLoopback) { Finish(null, "Cannot resolve destination host"); return; }
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            s_Http.SendAsync(request).ContinueWith(async t =>
            {
                try
                {
                    var response = t.Result;
                    var body = await response.Content.ReadAsByteArrayAsync();
                    Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                }
                catch (Exception e) { Finish(null, (e.InnerException ?? e).Message); }
            });
        }

        void ReadFile(string path)
        {
            if (File.Exists(path)) Finish(File.ReadAllBytes(path), null);
            else Finish(null, "Couldn't open file " + path);
        }

        void Finish(byte[] data, string err) { bytes = data; error = err; m_Done = true; }
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    // Android bridges: present so the platform branches compile; nothing native is reached here.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return default; }
        public T Call<T>(string methodName, params object[] args) { return default; }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
