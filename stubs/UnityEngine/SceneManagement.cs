// Stand-in for Unity's engine (UnityEngine.SceneManagement): scenes as lists of root objects; the host registers what each scene builds.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal sealed class SceneData
        {
            public string name;
            public int buildIndex;
            public bool loaded = true;
            public readonly List<Transform> roots = new List<Transform>();
        }

        private sealed class SceneOp
        {
            public AsyncOperation op;
            public string name;
            public LoadSceneMode mode;
            public bool unload;
        }

        private static readonly List<SceneData> s_Scenes = new List<SceneData>();
        private static readonly List<SceneOp> s_SceneOps = new List<SceneOp>();
        private static readonly List<GameObject> s_BuiltRoots = new List<GameObject>();
        private static SceneData s_Active, s_DontDestroy, s_Loading;
        private static int s_LoadDepth;

        internal static SceneData ActiveScene => s_Active;
        internal static IEnumerable<SceneData> LoadedScenes => s_Scenes;

        private static void ResetScenes()
        {
            s_Scenes.Clear();
            s_SceneOps.Clear();
            s_BuiltRoots.Clear();
            s_DontDestroy = null;
            s_Loading = null;
            s_LoadDepth = 0;
            s_Active = new SceneData { name = "Untitled", buildIndex = -1 };
            s_Scenes.Add(s_Active);
        }

        // ---- hierarchy ----

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            if (go.m_IsPrefab) return;
            scene = scene ?? s_Loading ?? s_Active;
            go.m_Scene = scene;
            scene.roots.Add(go.m_Transform);
            if (s_LoadDepth > 0) s_BuiltRoots.Add(go);
        }

        internal static GameObject RootOf(GameObject go)
        {
            Transform t = go.m_Transform;
            while (t.m_Parent != null) t = t.m_Parent;
            return t.m_GameObject;
        }

        internal static List<Transform> RootListOf(GameObject go) => go.m_Transform.m_Parent == null ? go.m_Scene?.roots : null;

        private static void Detach(Transform t)
        {
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
            else if (t.m_GameObject.m_Scene != null)
            {
                t.m_GameObject.m_Scene.roots.Remove(t);
                t.m_GameObject.m_Scene = null;
            }
        }

        /// <summary>Moves t under parent (or to its scene's roots) without any message.</summary>
        internal static void Reparent(Transform t, Transform parent, int index)
        {
            GameObject go = t.m_GameObject;
            SceneData oldScene = RootOf(go).m_Scene;
            Detach(t);
            if (parent != null)
            {
                go.m_IsPrefab = false;
                t.m_Parent = parent;
                if (index < 0 || index > parent.m_Children.Count) parent.m_Children.Add(t);
                else parent.m_Children.Insert(index, t);
            }
            else
            {
                go.m_IsPrefab = false;
                AddRoot(go, oldScene != null && oldScene.loaded ? oldScene : null);
            }
        }

        internal static IEnumerable<GameObject> AllRoots()
        {
            foreach (SceneData s in s_Scenes.ToArray())
            {
                foreach (Transform t in s.roots.ToArray()) yield return t.m_GameObject;
            }
        }

        internal static IEnumerable<GameObject> AllGameObjects(bool includeInactive)
        {
            var stack = new Stack<Transform>();
            foreach (GameObject root in AllRoots())
            {
                stack.Push(root.m_Transform);
                while (stack.Count > 0)
                {
                    Transform t = stack.Pop();
                    if (t.m_Destroyed || (!includeInactive && !t.m_GameObject.activeInHierarchy)) continue;
                    yield return t.m_GameObject;
                    for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in AllGameObjects(includeInactive))
            {
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
                }
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go == null || go.m_Destroyed || go.m_IsPrefab) return;
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (s_DontDestroy == null)
            {
                s_DontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 };
                s_Scenes.Add(s_DontDestroy);
            }
            if (go.m_Scene == s_DontDestroy) return;
            Detach(go.m_Transform);
            AddRoot(go, s_DontDestroy);
        }

        // ---- loading ----

        internal static AsyncOperation QueueSceneOp(string name, LoadSceneMode mode, bool unload, bool async)
        {
            var so = new SceneOp { name = name, mode = mode, unload = unload, op = async ? new AsyncOperation() : null };
            s_SceneOps.Add(so);
            return so.op;
        }

        /// <summary>The head operation advances one step a frame; an async load holds at 0.9 until allowSceneActivation.</summary>
        private static void ProcessSceneOperations()
        {
            while (s_SceneOps.Count > 0)
            {
                SceneOp so = s_SceneOps[0];
                if (so.op != null && !so.unload)
                {
                    if (so.op.m_Progress < 0.9f)
                    {
                        // Progress moves by a fixed 0.45 per frame, unlike Unity, where it follows
                        // the real loading work. From 0 it reads 0.45 and then 0.9, so the build
                        // runs no earlier than the third frame in which the operation heads the
                        // queue.
                        so.op.m_Progress = Math.Min(0.9f, so.op.m_Progress + 0.45f);
                        return;
                    }
                    if (!so.op.allowSceneActivation) return;
                }
                s_SceneOps.RemoveAt(0);
                if (so.unload) UnloadScene(so.name);
                else LoadSceneNow(so.name, so.mode);
                so.op?.Complete();
            }
        }

        private static void UnloadScene(SceneData s)
        {
            foreach (Transform root in s.roots.ToArray()) DestroyNow(root.m_GameObject);
            s.loaded = false;
            s_Scenes.Remove(s);
        }

        private static void UnloadScene(string name)
        {
            SceneData s = s_Scenes.Find(x => x.name == name && x.buildIndex >= 0);
            if (s == null) return;
            UnloadScene(s);
            if (s == s_Active)
            {
                SceneData next = s_Scenes.Find(x => x != s_DontDestroy);
                // With only the DontDestroyOnLoad scene left, a new blank Untitled scene becomes
                // active. Unity instead does not unload the last loaded scene and logs an error.
                if (next == null)
                {
                    next = new SceneData { name = "Untitled", buildIndex = -1 };
                    s_Scenes.Add(next);
                }
                s_Active = next;
                SceneManager.RaiseActiveChanged(new Scene(s), new Scene(next));
            }
        }

        private static void LoadSceneNow(string name, LoadSceneMode mode)
        {
            int index = SceneManager.IndexOf(name);
            SceneData previous = s_Active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in s_Scenes.ToArray())
                {
                    if (s != s_DontDestroy) UnloadScene(s);
                }
            }
            var scene = new SceneData { name = name, buildIndex = index };
            s_Scenes.Add(scene);
            if (mode == LoadSceneMode.Single) s_Active = scene;
            SceneData outer = s_Loading;
            int built = s_BuiltRoots.Count;
            s_LoadDepth++;
            s_Loading = scene;
            try
            {
                SceneManager.Builder(index)?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Loading = outer;
            }
            try
            {
                for (int i = built; i < s_BuiltRoots.Count; i++)
                {
                    if (!s_BuiltRoots[i].m_Destroyed) FillPlaceholders(s_BuiltRoots[i]);
                }
            }
            finally
            {
                s_LoadDepth--;
            }
            if (s_LoadDepth == 0)
            {
                s_BuiltRoots.Clear();
                ActivateAll();
            }
            if (mode == LoadSceneMode.Single) SceneManager.RaiseActiveChanged(new Scene(previous), new Scene(scene));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal readonly Engine.SceneData m_Data;
        internal Scene(Engine.SceneData data) { m_Data = data; }

        public string name => m_Data?.name;
        public bool isLoaded => m_Data != null && m_Data.loaded;
    }

    public static class SceneManager
    {
        private static readonly List<(string name, Action build)> s_Registry = new List<(string, Action)>();

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>
        /// Stand-in only: what scene `name` holds (its build index is the registration order). The build
        /// runs with Awake/OnEnable held back; then null serialized references of its new roots are filled
        /// (Engine.FillPlaceholders) and every new object gets Awake/OnEnable, as a loaded scene does.
        /// Registering a name again replaces its build.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            int i = IndexOf(name);
            if (i >= 0) s_Registry[i] = (name, build);
            else s_Registry.Add((name, build));
        }

        internal static int IndexOf(string name) => s_Registry.FindIndex(r => r.name == name);
        internal static Action Builder(int index) => index >= 0 && index < s_Registry.Count ? s_Registry[index].build : null;
        internal static void ResetEvents() => activeSceneChanged = null;
        internal static void RaiseActiveChanged(Scene a, Scene b) => activeSceneChanged?.Invoke(a, b);

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);

        public static Scene GetSceneByName(string name)
        {
            foreach (Engine.SceneData s in Engine.LoadedScenes) if (s.name == name && s.buildIndex >= 0) return new Scene(s);
            return default;
        }

        private static bool Check(string name)
        {
            if (IndexOf(name) >= 0) return true;
            Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        /// <summary>As in Unity, the load happens at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (Check(sceneName)) Engine.QueueSceneOp(sceneName, LoadSceneMode.Single, false, false);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
            => Check(sceneName) ? Engine.QueueSceneOp(sceneName, mode, false, true) : null;

        public static AsyncOperation UnloadSceneAsync(string sceneName)
            => GetSceneByName(sceneName).isLoaded ? Engine.QueueSceneOp(sceneName, LoadSceneMode.Additive, true, true) : null;
    }
}
