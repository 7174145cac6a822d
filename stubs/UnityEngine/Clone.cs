// Stand-in for Unity's engine (UnityEngine): Instantiate (clone a hierarchy, copy serialized fields, re-point inner references) and placeholder references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        private const int PlaceholderDepth = 6;
        private const int PlaceholderCount = 8;
        private static readonly Dictionary<Type, List<FieldInfo>> s_StubFields = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneShell(source, map);
            clone.m_Name = source.GetName() + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
            }
            Transform t = clone.m_Transform;
            if (parent != null) Reparent(t, parent, -1);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent != null && worldStays)
            {
                t.position = source.m_Transform.position;
                t.rotation = source.m_Transform.rotation;
            }
            clone.m_IsPrefab = false;
            if (parent == null) AddRoot(clone, null);
            if (clone.activeInHierarchy) ActivationChanged(clone, true);
            return (Object)map[original];
        }

        /// <summary>Same objects, same component types, transform values and flags; no messages yet.</summary>
        private static GameObject CloneShell(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.GetName(), true, src.m_Transform is RectTransform) { m_ActiveSelf = src.m_ActiveSelf };
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            CopyTransform(src.m_Transform, go.m_Transform);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var d = (Component)SerializedMembers.CreateInstance(c.GetType());
                d.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)d).m_Enabled = b.m_Enabled;
                go.m_Components.Add(d);
                map[c] = d;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject cc = CloneShell(child.m_GameObject, map);
                cc.m_IsPrefab = false;
                cc.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        private static void CopyTransform(Transform s, Transform d)
        {
            d.m_LocalPosition = s.m_LocalPosition;
            d.m_LocalRotation = s.m_LocalRotation;
            d.m_LocalScale = s.m_LocalScale;
            if (s is RectTransform rs && d is RectTransform rd)
            {
                rd.m_AnchorMin = rs.m_AnchorMin;
                rd.m_AnchorMax = rs.m_AnchorMax;
                rd.m_AnchoredPosition = rs.m_AnchoredPosition;
                rd.m_SizeDelta = rs.m_SizeDelta;
                rd.m_Pivot = rs.m_Pivot;
            }
        }

        private static Object CloneAsset(Object original)
        {
            Object copy = original is Material m ? new Material(m) : (Object)SerializedMembers.CreateInstance(original.GetType());
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            CopyFields(original, copy, map, 0);
            copy.m_Name = original.GetName() + "(Clone)";
            if (copy is ScriptableObject)
            {
                Send(copy, "Awake");
                Send(copy, "OnEnable");
            }
            return copy;
        }

        /// <summary>
        /// Fields declared by game types: those Unity serializes. Fields declared by stand-in types (their
        /// native state): every instance field but [NonSerialized], readonly and delegate ones.
        /// </summary>
        private static List<FieldInfo> FieldsToCopy(Type type)
        {
            if (s_StubFields.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && !SerializedMembers.IsEngineBase(t) && t != typeof(Transform); t = t.BaseType)
            {
                if (t.Assembly != typeof(Object).Assembly) continue;
                foreach (FieldInfo f in t.GetFields(AnyInstance))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            foreach (FieldInfo f in SerializedMembers.Of(type))
            {
                if (f.DeclaringType.Assembly != typeof(Object).Assembly) list.Add(f);
            }
            s_StubFields[type] = list;
            return list;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in FieldsToCopy(src.GetType()))
            {
                f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
            }
        }

        private static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            // Nested values more than 10 levels deep are returned as they are instead of copied,
            // so the original and the clone share those objects; Unity stops serializing at that
            // depth rather than sharing the objects.
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) copy.Add(CloneValue(e, map, depth + 1));
                return copy;
            }
            if (v is Delegate) return null;
            bool serializable = (t.Attributes & TypeAttributes.Serializable) != 0 || v is Events.UnityEventBase;
            if (t.IsValueType || !serializable || (t.Namespace ?? "").StartsWith("System")) return v;
            object clone = SerializedMembers.CreateInstance(t);
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }

        // ---- placeholders ----

        /// <summary>
        /// Stand-in only. Fills every null serialized reference field (public or [SerializeField], a single
        /// UnityEngine.Object; an empty or null array or list of objects gets 8 of them, other lists an empty one, a
        /// serializable class field an instance) of every component under root: a component or
        /// GameObject field gets a child object named after the field carrying that component (filled the
        /// same way, to a depth of 6; abstract types stay null), a ScriptableObject field a blank instance,
        /// an art field (Sprite, Texture2D, AudioClip, Material, Font, ...) a blank asset.
        /// </summary>
        public static void FillPlaceholders(GameObject root) => FillTree(root, 0);

        private static void FillTree(GameObject root, int depth)
        {
            var comps = new List<Component>();
            GameObject.Collect(root, typeof(Component), true, false, comps);
            foreach (Component c in comps)
            {
                if (!(c is Transform)) FillFields(c, c.m_GameObject, depth);
            }
        }

        private static void FillFields(object target, GameObject owner, int depth)
        {
            foreach (FieldInfo f in SerializedMembers.Of(target.GetType()))
            {
                object current = f.GetValue(target);
                Type t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t))
                {
                    if (current != null) continue;
                    // A pool's prefab (a GameObject field of a generic component such as ViewSpawner<T>) is a prefab
                    // of its own, carrying its item T, filled as a loaded prefab is.
                    Type item = t == typeof(GameObject) && f.DeclaringType.IsGenericType ? f.DeclaringType.GetGenericArguments()[0] : t;
                    bool pool = item != t && typeof(Component).IsAssignableFrom(item);
                    Object v = MakePlaceholder(pool ? item : t, f.Name, owner, pool ? -1 : depth);
                    if (pool && (object)v != null) v = ((Component)v).m_GameObject;
                    if ((object)v != null) f.SetValue(target, v);
                }
                else if (t.IsArray || t.IsGenericType)
                {
                    // As a scene or prefab holds them: never null, and a list of objects holds PlaceholderCount blanks.
                    Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    if (current != null && ((System.Collections.ICollection)current).Count > 0) continue;
                    for (int i = 0; typeof(Object).IsAssignableFrom(element) && i < PlaceholderCount; i++)
                    {
                        list.Add(MakePlaceholder(element, f.Name + i, owner, depth));
                    }
                    if (t.IsArray)
                    {
                        Array array = Array.CreateInstance(element, list.Count);
                        list.CopyTo(array, 0);
                        f.SetValue(target, array);
                    }
                    else
                    {
                        f.SetValue(target, list);
                    }
                }
                else if (!t.IsValueType && t != typeof(string) && depth < PlaceholderDepth)
                {
                    // A serializable class field is never null in Unity.
                    if (current == null) f.SetValue(target, current = SerializedMembers.CreateInstance(t));
                    FillFields(current, owner, depth + 1);
                }
            }
        }

        private static Object MakePlaceholder(Type t, string name, GameObject owner, int depth)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (owner == null) return null;
                // A prefab points such a field at the component its own object already holds.
                Component own = typeof(Transform).IsAssignableFrom(t) || t == typeof(GameObject) ? null : owner.GetComponent(t);
                if ((object)own != null) return own;
                if (depth >= PlaceholderDepth || t.IsAbstract) return null;
                var child = new GameObject(name, true, true);
                Component c = t == typeof(GameObject) ? null : AddComponent(child, t);
                FillTree(child, depth + 1);
                Reparent(child.m_Transform, owner.m_Transform, -1);
                if (child.activeInHierarchy) ActivationChanged(child, true);
                return t == typeof(GameObject) ? child : (Object)c;
            }
            if (depth >= PlaceholderDepth) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                var so = ScriptableObject.CreateInstance(t);
                so.name = name;
                FillFields(so, null, depth + 1);
                return so;
            }
            Object asset = CreateBlankAsset(t);
            if ((object)asset != null) asset.name = name;
            return asset;
        }

        /// <summary>A blank asset of type t (a Texture field gets a Texture2D); null for abstract types.</summary>
        internal static Object CreateBlankAsset(Type t)
        {
            if (t == typeof(Texture)) t = typeof(Texture2D);
            if (t.IsAbstract || t == typeof(Object) || !typeof(Object).IsAssignableFrom(t)) return null;
            return (Object)SerializedMembers.CreateInstance(t);
        }
    }
}
