// Stand-in for Unity's engine (UnityEngine): renderers and the Canvas components. Nothing is drawn; they hold their values.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material m_Material;
        private bool m_Instanced;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        /// <summary>As in Unity, reading material gives this renderer its own copy of the shared one.</summary>
        public Material material
        {
            get
            {
                if (m_Material == null) m_Material = new Material { name = "Default-Material (Instance)" };
                else if (!m_Instanced) m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                m_Instanced = true;
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_Instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        /// <summary>A root canvas covers the screen, as a screen-space canvas does in Unity.</summary>
        private void Awake()
        {
            if (transform.parent == null && transform is RectTransform rt)
            {
                rt.anchorMin = rt.anchorMax = Vector2.zero;
                rt.sizeDelta = new Vector2(Screen.width, Screen.height);
                rt.anchoredPosition = rt.sizeDelta / 2f;
            }
        }

        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
