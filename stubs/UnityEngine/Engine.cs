// Stand-in for Unity's engine (UnityEngine): the player loop. Engine is stand-in only: the host and tests drive frames with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only. Runs frames the way Unity's player loop does: scene loads, Start (and, in the first
    /// frame, OnApplicationFocus(true) as at app start), FixedUpdate, Update, coroutines, LateUpdate,
    /// 2D triggers, end-of-frame coroutines, then destroys.
    /// Messages (Awake, OnEnable, Start, Update, ...) are found by reflection with any access modifier;
    /// an exception in one is logged (Debug.LogException, kept in LoggedErrors) and the frame goes on.
    /// </summary>
    public static partial class Engine
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        private static readonly List<Behaviour> s_StartQueue = new List<Behaviour>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static bool s_InTick, s_FocusSent;
        private static List<Action> s_NextFrame = new List<Action>();

        /// <summary>Folder where PlayerPrefs and other stand-ins save: env GAME_DATA_DIR, default ~/.game-standin (read again by Reset).</summary>
        public static string DataFolder { get; private set; }

        /// <summary>Every Debug.LogError/LogException message since the last Reset (exceptions thrown by messages included).</summary>
        public static readonly List<string> LoggedErrors = new List<string>();

        /// <summary>Set by Application.Quit; the host stops its frame loop when it sees it.</summary>
        public static bool QuitRequested { get; internal set; }

        static Engine()
        {
            ReadDataFolder();
            ResetScenes();
        }

        private static void ReadDataFolder()
        {
            string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-standin");
            DataFolder = dir;
        }

        /// <summary>Runs one frame.</summary>
        public static void Tick()
        {
            if (s_InTick) throw new InvalidOperationException("Engine.Tick was called from inside a frame.");
            s_InTick = true;
            try
            {
                Time.BeginFrame();
                ProcessSceneOperations();
                PollOperations();
                RunStarts();
                if (!s_FocusSent)
                {
                    s_FocusSent = true;
                    BroadcastAll("OnApplicationFocus", true);
                }
                RunFixedSteps();
                RunNextFrameActions();
                Broadcast("Update");
                RunCoroutines(false);
                Broadcast("LateUpdate");
                // Trigger messages are sent once per frame, after LateUpdate. Unity instead sends
                // 2D trigger messages during each physics step of the fixed update loop.
                Physics2D.TriggerPass();
                RunCoroutines(true);
                ProcessDestroys();
                Input.EndFrame();
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
            }
            finally
            {
                s_InTick = false;
            }
        }

        /// <summary>Runs n frames, or fewer once Application.Quit was called.</summary>
        /// <summary>
        /// Stand-in only: runs action on the next frame, before Update, the way an SDK's answer arrives after
        /// its request. The SDK stand-ins answer through it; an exception is logged and the others still run.
        /// </summary>
        public static void NextFrame(Action action)
        {
            s_NextFrame.Add(action);
        }

        private static void RunNextFrameActions()
        {
            List<Action> now = s_NextFrame;
            s_NextFrame = new List<Action>();
            foreach (Action action in now)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++) Tick();
        }

        /// <summary>Runs frames until cond holds (checked before each frame); false if maxFrames ran out first.</summary>
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                Tick();
            }
            return cond();
        }

        /// <summary>
        /// Forgets every object, scene and coroutine without running their messages, and resets
        /// Time, Input, Random (a new seed), Screen, PlayerPrefs cache (GAME_DATA_DIR is read again),
        /// Resources cache, scene events and LoggedErrors. Registered scenes stay registered.
        /// </summary>
        public static void Reset()
        {
            foreach (SceneData s in s_Scenes)
            {
                foreach (Transform root in s.roots) MarkDestroyed(root.m_GameObject);
            }
            Resources.ClearCache();
            ResetScenes();
            s_Behaviours.Clear();
            s_StartQueue.Clear();
            s_PendingDestroy.Clear();
            s_FocusSent = false;
            s_Coroutines.Clear();
            s_PolledOperations.Clear();
            s_NextFrame.Clear();
            LoggedErrors.Clear();
            QuitRequested = false;
            ReadDataFolder();
            Time.Reset();
            Input.Reset();
            Random.Reseed();
            Screen.Reset();
            PlayerPrefs.ResetCache();
            Physics2D.Reset();
            Application.Reset();
            Debug.ReadSettings();
            SceneManagement.SceneManager.ResetEvents();
        }

        /// <summary>Stand-in only: sends OnApplicationFocus(!paused) and OnApplicationPause(paused) as the OS would.</summary>
        public static void SetApplicationPaused(bool paused)
        {
            BroadcastAll("OnApplicationFocus", !paused);
            BroadcastAll("OnApplicationPause", paused);
        }

        internal static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            foreach (Transform t in go.m_Transform.m_Children) MarkDestroyed(t.m_GameObject);
            go.m_Destroyed = true;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (s_Methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AnyInstance))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
                }
                if (found != null) break;
            }
            s_Methods[(type, name, argc)] = found;
            return found;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        /// <summary>Calls a message with no argument, or with the one argument when the method takes it.</summary>
        internal static object Send(Object target, string message, object arg = null, bool hasArg = false)
        {
            Type t = target.GetType();
            MethodInfo m = hasArg ? FindMethod(t, message, 1) : null;
            if (m != null) return Invoke(target, m, new[] { arg });
            m = FindMethod(t, message, 0);
            return m != null ? Invoke(target, m, null) : null;
        }

        private static void Broadcast(string message)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_Started || !b.m_EnableCalled) continue;
                MethodInfo m = FindMethod(b.GetType(), message, 0);
                if (m != null) Invoke(b, m, null);
            }
        }

        private static void BroadcastAll(string message, object arg)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed && b.m_EnableCalled) Send(b, message, arg, true);
            }
        }

        internal static void OnApplicationQuit() => BroadcastAll("OnApplicationQuit", null);

        // ---- lifecycle ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError($"AddComponent asking for invalid type {type}");
                return null;
            }
            if (type == typeof(RectTransform)) return EnsureRectTransform(go);
            if (type == typeof(Transform)) return go.m_Transform;
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                Debug.LogError($"Cannot add component of type '{type.Name}': it is abstract.");
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req);
                }
            }
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is Behaviour b && go.activeInHierarchy && s_LoadDepth == 0) ActivateBehaviour(b);
            return c;
        }

        /// <summary>Replaces the plain Transform with a RectTransform, as adding a UI component does.</summary>
        internal static RectTransform EnsureRectTransform(GameObject go)
        {
            if (go.m_Transform is RectTransform rt) return rt;
            Transform old = go.m_Transform;
            rt = new RectTransform { m_GameObject = go, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale, m_Parent = old.m_Parent };
            List<Transform> siblings = old.Siblings;
            if (siblings != null) siblings[siblings.IndexOf(old)] = rt;
            foreach (Transform c in old.m_Children) { c.m_Parent = rt; rt.m_Children.Add(c); }
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            rt.SetLocalPosition(old.m_LocalPosition);
            old.m_Destroyed = true;
            return rt;
        }

        private static void AwakeIfNeeded(Behaviour b)
        {
            if (b.m_Awoken) return;
            b.m_Awoken = true;
            if (!b.m_Registered)
            {
                b.m_Registered = true;
                s_Behaviours.Add(b);
            }
            Send(b, "Awake");
        }

        private static void ActivateBehaviour(Behaviour b)
        {
            AwakeIfNeeded(b);
            if (b.m_Enabled && !b.m_EnableCalled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
            {
                b.m_EnableCalled = true;
                Send(b, "OnEnable");
                if (!b.m_Started && !b.m_StartQueued)
                {
                    b.m_StartQueued = true;
                    s_StartQueue.Add(b);
                }
            }
        }

        private static void DeactivateBehaviour(Behaviour b)
        {
            if (!b.m_EnableCalled) return;
            b.m_EnableCalled = false;
            Send(b, "OnDisable");
        }

        /// <summary>Sends Awake/OnEnable or OnDisable down the hierarchy after go's activeInHierarchy changed.</summary>
        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (active && s_LoadDepth > 0) return;
            Propagate(go, active);
        }

        private static void Propagate(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                if (active)
                {
                    if (!go.activeInHierarchy) return;
                    if (c is Behaviour b) ActivateBehaviour(b);
                }
                else
                {
                    if (c is Behaviour b) DeactivateBehaviour(b);
                    if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && (!active || child.m_GameObject.activeInHierarchy)) Propagate(child.m_GameObject, active);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.m_Awoken || b.m_Destroyed || s_LoadDepth > 0 || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled) ActivateBehaviour(b);
            else DeactivateBehaviour(b);
        }

        /// <summary>Runs Awake/OnEnable for everything active that has not had them (after a scene build).</summary>
        private static void ActivateAll()
        {
            foreach (GameObject root in AllRoots())
            {
                if (root.activeInHierarchy) Propagate(root, true);
            }
        }

        private static void RunStarts()
        {
            for (int guard = 0; guard < 64 && s_StartQueue.Count > 0; guard++)
            {
                Behaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (Behaviour b in batch)
                {
                    b.m_StartQueued = false;
                    if (b.m_Destroyed || b.m_Started || !b.m_EnableCalled) continue;
                    b.m_Started = true;
                    object r = Send(b, "Start");
                    if (r is IEnumerator e && b is MonoBehaviour mb && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, e);
                }
            }
        }

        private static void RunFixedSteps()
        {
            while (Time.NextFixedStep()) Broadcast("FixedUpdate");
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj)
        {
            if ((object)obj != null && !obj.m_Destroyed) s_PendingDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            for (int guard = 0; guard < 16 && s_PendingDestroy.Count > 0; guard++)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Propagate(go, false);
                    SendOnDestroy(go);
                    Detach(go.m_Transform);
                    MarkDestroyed(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is Behaviour b)
                    {
                        DeactivateBehaviour(b);
                        if (b.m_Awoken) Send(b, "OnDestroy");
                    }
                    if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    c.m_GameObject.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                case ScriptableObject so:
                    Send(so, "OnDisable");
                    Send(so, "OnDestroy");
                    so.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void SendOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed) Send(b, "OnDestroy");
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray()) SendOnDestroy(t.m_GameObject);
        }
    }
}
