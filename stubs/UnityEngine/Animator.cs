// Stand-in for Unity's engine (UnityEngine): Animator with a small state machine, and StateMachineBehaviour.
// A controller's states and transitions are asset data in Unity; here RuntimeAnimatorController.AddState/AddTransition
// (stand-in only) declare them. Without a controller an Animator holds its parameters and is in no state, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Drives a one-layer state machine from a RuntimeAnimatorController built with AddState and
    /// AddTransition. Assigning a controller, or enabling with no state, enters the first state.
    /// Play is applied on the next Update. Otherwise each Update advances the state time by scaled
    /// or unscaled delta time times speed and takes a transition whose exit time and conditions
    /// hold. If none is taken, it calls OnStateUpdate on this Animator's copies of the state's
    /// behaviours.
    /// </summary>
    public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }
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

        /// <summary>Stand-in only: adds a state lasting `length` seconds; the first state added is the default one.</summary>
        public RuntimeAnimatorController AddState(string name, float length = 1f, params StateMachineBehaviour[] behaviours)
        {
            m_States.Add(new State { name = name, length = length, behaviours = behaviours });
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
        private readonly float m_NormalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            m_Name = name;
            m_NormalizedTime = normalizedTime;
        }

        public bool IsName(string name) => m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        public float normalizedTime => m_NormalizedTime;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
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
        public AnimatorUpdateMode updateMode { get; set; }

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

        /// <summary>
        /// Any parameter name is accepted and stored here, whereas Unity logs that a parameter
        /// missing from the controller does not exist and changes nothing.
        /// </summary>
        public void SetBool(string name, bool value) => m_Bools[name] = value;
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetInteger(string name, int value) => m_Floats[name] = value;
        public void SetTrigger(string name) => m_Triggers.Add(name);

        /// <summary>As in Unity, the state changes at the Animator's next update.</summary>
        public void Play(string stateName)
        {
            if (m_Controller == null) return;
            if (m_Controller.Find(stateName) == null) Debug.LogWarning($"Animator.Play: State could not be found: {stateName}");
            else m_PendingPlay = stateName;
        }

        private void Rebind()
        {
            m_StateTime = 0f;
            m_PendingPlay = null;
            if (m_Controller != null && m_Controller.m_States.Count > 0) Enter(m_Controller.m_States[0]);
        }

        /// <summary>
        /// layerIndex is ignored here and every index reads the one layer, whereas Unity reads the
        /// layer asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_State == null) return default;
            return new AnimatorStateInfo(m_State.name, m_State.length > 0f ? m_StateTime / m_State.length : 1f);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (StateMachineBehaviour b in Behaviours.Values) if (b is T t) return t;
            return null;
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
                // The new state is entered at once, with no cross-fade, and only the first
                // matching transition in list order is taken per update; in Unity a transition can
                // have a duration over which the two states blend.
                Enter(m_Controller.Find(t.to));
                return;
            }
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (var b in m_State.behaviours) if (b != null) Behaviours[b].OnStateUpdate(this, info, 0);
        }
    }
}
