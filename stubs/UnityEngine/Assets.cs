// Stand-in for Unity's engine (UnityEngine): asset types (ScriptableObject, TextAsset, textures, sprites, materials, meshes, fonts, audio clips). Art is blank: sizes and values, no pixels drawn.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)SerializedMembers.CreateInstance(type);
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in asm.GetTypes())
                {
                    if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
                }
            }
            return null;
        }

        public void SetDirty() { }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public byte[] bytes => (byte[])m_Bytes.Clone();

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public long dataSize => m_Bytes.Length;
        public override string ToString() => text;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;
        internal byte[] m_EncodedData;

        internal Texture2D() : this(64, 64) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { m_Width = width; m_Height = height; format = textureFormat; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        public TextureFormat format { get; private set; }
        public override int width { get => m_Width; set => throw new NotSupportedException("Texture2D width is read-only."); }
        public override int height { get => m_Height; set => throw new NotSupportedException("Texture2D height is read-only."); }

        private Color[] Pixels => m_Pixels ??= new Color[m_Width * m_Height];

        public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Pixels[y * m_Width + x] = color; }
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public void SetPixels(Color[] colors) => m_Pixels = (Color[])colors.Clone();
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = null;
            return true;
        }

        /// <summary>Takes the size from a PNG or JPEG header; keeps the bytes. Pixels are not decoded.</summary>
        internal bool Decode(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                Resize(BigEndian(data, 16), BigEndian(data, 20));
            }
            else if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]);
                        break;
                    }
                    i += 2 + len;
                }
            }
            else return false;
            m_EncodedData = data;
            return true;
        }

        private static int BigEndian(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false) => tex.Decode(data);
        public static bool LoadImage(this Texture2D tex, byte[] data) => tex.Decode(data);
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit = 100f;

        internal Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), m_PixelsPerUnit = pixelsPerUnit };

        /// <summary>A blank sprite owns a blank 64x64 texture, made when first asked for.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(64, 64) { name = name };
                    m_Rect = new Rect(0f, 0f, 64f, 64f);
                    m_Pivot = new Vector2(32f, 32f);
                }
                return m_Texture;
            }
        }

        public Rect rect { get { _ = texture; return m_Rect; } }
        public Rect textureRect => rect;
        public Vector2 pivot { get { _ = texture; return m_Pivot; } }
        public float pixelsPerUnit => m_PixelsPerUnit;
        public Vector4 border => Vector4.zero;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / m_PixelsPerUnit, (rect.height / 2f - pivot.y) / m_PixelsPerUnit), new Vector3(rect.width / m_PixelsPerUnit, rect.height / m_PixelsPerUnit));
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        internal Shader() { }
        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }

        internal static string NameOf(int id)
        {
            foreach (var p in s_Ids) if (p.Value == id) return p.Key;
            return "";
        }
    }

    /// <summary>Holds its properties by name so that what is set can be read back.</summary>
    public class Material : Object
    {
        [NonSerialized] private Dictionary<string, object> m_Props = new Dictionary<string, object>();

        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; m_Props = new Dictionary<string, object>(source.m_Props); name = source.name; }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => (Vector2)Get("_MainTex_ST_Offset", Vector2.zero); set => m_Props["_MainTex_ST_Offset"] = value; }
        public Vector2 mainTextureScale { get => (Vector2)Get("_MainTex_ST_Scale", Vector2.one); set => m_Props["_MainTex_ST_Scale"] = value; }

        private object Get(string key, object fallback) => m_Props.TryGetValue(key, out object v) ? v : fallback;
        public bool HasProperty(string name) => m_Props.ContainsKey(name);
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public float GetFloat(string name) => (float)Get(name, 0f);
        public void SetInt(string name, int value) => m_Props[name] = (float)value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetColor(string name, Color value) => m_Props[name] = value;
        public Color GetColor(string name) => (Color)Get(name, Color.white);
        public void SetVector(string name, Vector4 value) => m_Props[name] = value;
        public Vector4 GetVector(string name) => (Vector4)Get(name, Vector4.zero);
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public Texture GetTexture(string name) => Get(name, null) as Texture;
        public void SetFloat(int nameID, float value) => SetFloat(Shader.NameOf(nameID), value);
        public void SetColor(int nameID, Color value) => SetColor(Shader.NameOf(nameID), value);
        public void SetTexture(int nameID, Texture value) => SetTexture(Shader.NameOf(nameID), value);
        public void EnableKeyword(string keyword) => m_Props["keyword:" + keyword] = true;
        public void DisableKeyword(string keyword) => m_Props.Remove("keyword:" + keyword);
        public bool IsKeywordEnabled(string keyword) => m_Props.ContainsKey("keyword:" + keyword);
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;

        public void Clear() => Clear(true);

        public void Clear(bool keepVertexLayout)
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            normals = new Vector3[0];
            colors = new Color[0];
            colors32 = new Color32[0];
        }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetTriangles(List<int> inTriangles, int submesh) => triangles = inTriangles.ToArray();
        public void SetTriangles(int[] inTriangles, int submesh) => triangles = (int[])inTriangles.Clone();
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); }
        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();
        public void RecalculateNormals() { }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize => 16;
        public bool dynamic => true;
        public bool HasCharacter(char c) => true;
    }

    public sealed class AudioClip : Object
    {
        private int m_Samples, m_Channels = 1, m_Frequency = 44100;
        internal AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };

        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;
        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
        public bool LoadAudioData() => true;
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
}
