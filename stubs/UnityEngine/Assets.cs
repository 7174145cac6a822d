// Stand-in for Unity's engine (UnityEngine): asset types (ScriptableObject, TextAsset, textures, sprites, materials, meshes, audio
// clips). Art is blank: sizes and values, no pixels.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// ScriptableObject.CreateInstance builds the object through SerializedMembers.CreateInstance,
    /// then sends it Awake and OnEnable. The other assets keep only sizes or set values, and a
    /// texture made without a size is 64x64.
    /// </summary>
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

        public override string ToString() => text;
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }

    public class Texture : Object
    {
        internal int m_Width = 64, m_Height = 64;
        public int width => m_Width;
        public int height => m_Height;
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { m_Width = width; m_Height = height; }

        /// <summary>Takes the size from a PNG or JPEG header; pixels are not decoded.</summary>
        internal bool Decode(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_Width = BigEndian(data, 16);
                m_Height = BigEndian(data, 20);
                return true;
            }
            for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length && data[i] == 0xFF; i += 2 + ((data[i + 2] << 8) | data[i + 3]))
            {
                if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3)
                {
                    m_Height = (data[i + 5] << 8) | data[i + 6];
                    m_Width = (data[i + 7] << 8) | data[i + 8];
                    return true;
                }
            }
            return false;
        }

        private static int BigEndian(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;

        internal Sprite() { }

        /// <summary>A blank sprite owns a blank 64x64 texture, made when first asked for.</summary>
        public Texture2D texture => m_Texture ??= new Texture2D(64, 64) { name = name };
        public Rect rect => new Rect(0f, 0f, texture.width, texture.height);
    }

    /// <summary>Holds the properties set on it so that they can be read back.</summary>
    public class Material : Object
    {
        [NonSerialized] private readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        internal Material() { }
        public Material(Material source) { m_Props = new Dictionary<string, object>(source.m_Props); name = source.name; }

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => m_Props.TryGetValue("_MainTex_Offset", out object v) ? (Vector2)v : Vector2.zero; set => m_Props["_MainTex_Offset"] = value; }
        public Vector2 mainTextureScale { get => m_Props.TryGetValue("_MainTex_Scale", out object v) ? (Vector2)v : new Vector2(1f, 1f); set => m_Props["_MainTex_Scale"] = value; }
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public Texture GetTexture(string name) => m_Props.TryGetValue(name, out object v) ? v as Texture : null;
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// The body is empty, so nothing is cleared here, whereas Unity's Mesh.Clear removes the
        /// mesh's vertex and triangle data.
        /// </summary>
        public void Clear(bool keepVertexLayout = true) { }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        /// <summary>
        /// This is fixed at zero, whereas Unity gives the clip's duration in seconds, so anything
        /// timed by a clip ends at once here.
        /// </summary>
        public float length => 0f;
    }
}
