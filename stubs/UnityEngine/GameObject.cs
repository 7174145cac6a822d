// Stand-in for Unity's engine (UnityEngine): GameObject with its components, activity, tag and layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        /// <summary>Set on a root that is not in a scene (a prefab asset, or a clone still being built).</summary>
        [NonSerialized] internal bool m_IsPrefab;
        [NonSerialized] internal Engine.SceneData m_Scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }

        public GameObject(string name, params Type[] components) : this(name, false, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool prefab, bool rectTransform)
        {
            m_Name = name;
            m_IsPrefab = prefab;
            m_Transform = rectTransform ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!prefab) Engine.AddRoot(this, null);
        }

        internal override string GetName() => m_Name ?? "";

        public GameObject gameObject => this;
        public Transform transform { get { Check(); return m_Transform; } }
        /// <summary>
        /// activeSelf and activeInHierarchy do not call Check. On a destroyed object, activeSelf
        /// keeps its last value and activeInHierarchy gives false, unlike Unity, which throws
        /// MissingReferenceException.
        /// </summary>
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && !m_Destroyed && (m_Transform.m_Parent == null ? !m_IsPrefab : m_Transform.m_Parent.m_GameObject.activeInHierarchy);
        internal void Check()
        {
            if (m_Destroyed) throw new MissingReferenceException($"The object of type 'GameObject' has been destroyed but you are still trying to access it.");
        }

        public void SetActive(bool value)
        {
            Check();
            if (m_ActiveSelf == value) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            bool after = activeInHierarchy;
            if (before != after) Engine.ActivationChanged(this, after);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) { Check(); return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            Check();
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (Component c in m_Components) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<Component>();
            Collect(this, typeof(T), includeInactive, false, l);
            return l.ConvertAll(c => (T)(object)c).ToArray();
        }

        /// <summary>Depth-first, the object itself first; inactive objects only when asked.</summary>
        internal static void Collect(GameObject go, Type type, bool includeInactive, bool selfOnly, List<Component> into)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c)) into.Add(c);
            if (selfOnly) return;
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Collect(child.m_GameObject, type, includeInactive, false, into);
        }
    }
}
