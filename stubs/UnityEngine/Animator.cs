// Stand-in for Unity's engine (UnityEngine): Animator with a small state machine, StateMachineBehaviour, legacy Animation.
// A controller's states and transitions are asset data in Unity; here RuntimeAnimatorController.AddState/AddTransition
// (stand-in only) declare them. Without a controller an Animator holds its parameters and is in no state, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

    /// <summary>Stand-in only: one condition of a transition, as in Unity's controller asset.</summary>
    public struct AnimatorCondition
    {
        public AnimatorConditionMode mode;
        public string parameter;
        public float threshold;

        public AnimatorCondition(string parameter, AnimatorConditionMode mode, float threshold = 0f)
        {
            this.parameter = parameter;
            this.mode = mode;
            this.threshold = threshold;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            public string name;
            public float length;
            public bool loop;
            public StateMachineBehaviour[] behaviours;
        }

        internal sealed class Transition
        {
            public string from;
            public string to;
            public float exitTime;
            public AnimatorCondition[] conditions;
        }

        internal readonly List<State> m_States = new List<State>();
        internal readonly List<Transition> m_Transitions = new List<Transition>();

        public AnimationClip[] animationClips
        {
            get
            {
                var clips = new List<AnimationClip>();
                foreach (State s in m_States) clips.Add(new AnimationClip { name = s.name, length = s.length });
                return clips.ToArray();
            }
        }

        /// <summary>Stand-in only: adds a state lasting `length` seconds; the first state added is the default one.</summary>
        public RuntimeAnimatorController AddState(string name, float length = 1f, bool loop = false, params StateMachineBehaviour[] behaviours)
        {
            m_States.Add(new State { name = name, length = length, loop = loop, behaviours = behaviours });
            return this;
        }

        /// <summary>
        /// Stand-in only: from null means Any State. exitTime (normalized, e.g. 1 = the state's end) &lt; 0 means none;
        /// all conditions must hold, and a trigger used by a condition is consumed when the transition is taken.
        /// </summary>
        public RuntimeAnimatorController AddTransition(string from, string to, float exitTime = -1f, params AnimatorCondition[] conditions)
        {
            m_Transitions.Add(new Transition { from = from, to = to, exitTime = exitTime, conditions = conditions });
            return this;
        }

        internal State Find(string name) => m_States.Find(s => s.name == name || "Base Layer." + s.name == name);
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly float m_NormalizedTime, m_Length;
        private readonly bool m_Loop;

        internal AnimatorStateInfo(string name, float normalizedTime, float length, bool loop)
        {
            m_Name = name;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
            m_Loop = loop;
        }

        public bool IsName(string name) => m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        public bool IsTag(string tag) => false;
        public int shortNameHash => Animator.StringToHash(m_Name ?? "");
        public int fullPathHash => Animator.StringToHash("Base Layer." + m_Name);
        public int nameHash => fullPathHash;
        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public bool loop => m_Loop;
        public float speed => 1f;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public class Animator : Behaviour
    {
        private RuntimeAnimatorController m_Controller;
        [NonSerialized] private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        [NonSerialized] private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        [NonSerialized] private HashSet<string> m_Triggers = new HashSet<string>();
        [NonSerialized] private RuntimeAnimatorController.State m_State;
        [NonSerialized] private string m_PendingPlay;
        [NonSerialized] private float m_StateTime;
        [NonSerialized] private Dictionary<StateMachineBehaviour, StateMachineBehaviour> m_Behaviours;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool isInitialized => m_Controller != null && m_State != null;
        public int layerCount => m_Controller != null ? 1 : 0;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set
            {
                m_Controller = value;
                m_State = null;
                m_Behaviours = null;
                Rebind();
            }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetBool(string name, bool value) => m_Bools[name] = value;
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetInteger(string name, int value) => m_Floats[name] = value;
        public int GetInteger(string name) => (int)GetFloat(name);
        public void SetTrigger(string name) => m_Triggers.Add(name);
        public void ResetTrigger(string name) => m_Triggers.Remove(name);

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        /// <summary>As in Unity, the state changes at the Animator's next update.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (m_Controller == null) return;
            if (m_Controller.Find(stateName) == null) Debug.LogWarning($"Animator.Play: State could not be found: {stateName}");
            else m_PendingPlay = stateName;
        }

        public void Rebind()
        {
            m_StateTime = 0f;
            m_PendingPlay = null;
            if (m_Controller != null && m_Controller.m_States.Count > 0) Enter(m_Controller.m_States[0]);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_State == null) return default;
            return new AnimatorStateInfo(m_State.name, m_State.length > 0f ? m_StateTime / m_State.length : 1f, m_State.length, m_State.loop);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (StateMachineBehaviour b in Behaviours.Values) if (b is T t) return t;
            return null;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var l = new List<T>();
            foreach (StateMachineBehaviour b in Behaviours.Values) if (b is T t) l.Add(t);
            return l.ToArray();
        }

        /// <summary>Each Animator gets its own copies of the controller's behaviours, as in Unity.</summary>
        private Dictionary<StateMachineBehaviour, StateMachineBehaviour> Behaviours
        {
            get
            {
                if (m_Behaviours != null) return m_Behaviours;
                m_Behaviours = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
                if (m_Controller != null)
                {
                    foreach (var s in m_Controller.m_States)
                    {
                        foreach (var b in s.behaviours) if (b != null && !m_Behaviours.ContainsKey(b)) m_Behaviours[b] = Instantiate(b);
                    }
                }
                return m_Behaviours;
            }
        }

        private void Enter(RuntimeAnimatorController.State next)
        {
            RuntimeAnimatorController.State prev = m_State;
            if (prev != null)
            {
                AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
                foreach (var b in prev.behaviours) if (b != null) Behaviours[b].OnStateExit(this, info, 0);
            }
            m_State = next;
            m_StateTime = 0f;
            AnimatorStateInfo enterInfo = GetCurrentAnimatorStateInfo(0);
            foreach (var b in next.behaviours) if (b != null) Behaviours[b].OnStateEnter(this, enterInfo, 0);
        }

        private bool Holds(AnimatorCondition c)
        {
            bool isTrigger = m_Triggers.Contains(c.parameter);
            switch (c.mode)
            {
                case AnimatorConditionMode.If: return isTrigger || GetBool(c.parameter);
                case AnimatorConditionMode.IfNot: return !isTrigger && !GetBool(c.parameter);
                case AnimatorConditionMode.Greater: return GetFloat(c.parameter) > c.threshold;
                case AnimatorConditionMode.Less: return GetFloat(c.parameter) < c.threshold;
                case AnimatorConditionMode.Equals: return GetFloat(c.parameter) == c.threshold;
                default: return GetFloat(c.parameter) != c.threshold;
            }
        }

        private void OnEnable()
        {
            if (m_State == null) Rebind();
        }

        private void Update()
        {
            if (m_Controller == null || m_State == null) return;
            if (m_PendingPlay != null)
            {
                Enter(m_Controller.Find(m_PendingPlay));
                m_PendingPlay = null;
                return;
            }
            m_StateTime += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            float normalized = m_State.length > 0f ? m_StateTime / m_State.length : 1f;
            foreach (var t in m_Controller.m_Transitions)
            {
                if (t.from != null && t.from != m_State.name) continue;
                if (t.from == null && t.to == m_State.name) continue;
                if (t.exitTime >= 0f && normalized < t.exitTime) continue;
                if (!Array.TrueForAll(t.conditions, Holds)) continue;
                foreach (AnimatorCondition c in t.conditions) m_Triggers.Remove(c.parameter);
                Enter(m_Controller.Find(t.to));
                return;
            }
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (var b in m_State.behaviours) if (b != null) Behaviours[b].OnStateUpdate(this, info, 0);
        }
    }

    public sealed class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
        private AnimationClip m_Playing;
        private float m_Started;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying => m_Playing != null && (wrapMode == WrapMode.Loop || m_Playing.wrapMode == WrapMode.Loop || Time.time - m_Started < m_Playing.length);

        public void AddClip(AnimationClip clip, string newName) => m_Clips[newName] = clip;
        public bool Play() => clip != null && Start(clip);
        public bool Play(string animation) => m_Clips.TryGetValue(animation, out AnimationClip c) ? Start(c) : (clip != null && clip.name == animation && Start(clip));
        public bool IsPlaying(string name) => isPlaying && m_Playing.name == name;
        public void Stop() => m_Playing = null;
        public void Stop(string name) { if (m_Playing != null && m_Playing.name == name) m_Playing = null; }

        private bool Start(AnimationClip c)
        {
            m_Playing = c;
            m_Started = Time.time;
            return true;
        }
    }
}
