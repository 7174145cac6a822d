// Stand-in for Unity's engine (UnityEngine): AudioSource, AudioListener and ParticleSystem. Silent and invisible: they keep
// their settings and play for their length on the frame clock (a blank clip lasts 0 s), so isPlaying reads as in Unity.
using System;

namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing, m_Paused;
        private float m_Time;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool isPlaying => m_Playing && !m_Paused;
        public float time { get => m_Time; set => m_Time = value; }

        /// <summary>The one-shots still sounding, by end time (only counted for isPlaying).</summary>
        private float m_OneShotUntil;

        public void Play()
        {
            m_Playing = clip != null;
            m_Paused = false;
            m_Time = 0f;
        }

        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void Stop() { m_Playing = false; m_Paused = false; m_Time = 0f; m_OneShotUntil = 0f; }
        public void Pause() => m_Paused = true;
        public void UnPause() => m_Paused = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            m_OneShotUntil = Math.Max(m_OneShotUntil, Time.realtimeSinceStartup + clip.length);
            m_Playing = true;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

        private void OnEnable()
        {
            if (playOnAwake && clip != null && !m_Playing) Play();
        }

        private void OnDisable() => Stop();

        private void Update()
        {
            if (!m_Playing || m_Paused || (AudioListener.pause && !ignoreListenerPause)) return;
            m_Time += Time.unscaledDeltaTime * Math.Abs(pitch);
            float length = clip != null ? clip.length : 0f;
            if (m_Time >= length)
            {
                if (loop && length > 0f) m_Time %= length;
                else if (Time.realtimeSinceStartup >= m_OneShotUntil) { m_Playing = false; m_Time = 0f; }
            }
        }
    }

    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            private readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public bool playOnAwake { get => m_System.m_PlayOnAwake; set => m_System.m_PlayOnAwake = value; }
            public float simulationSpeed { get => m_System.m_Speed; set => m_System.m_Speed = value; }
            public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get => m_System.m_EmissionEnabled; set => m_System.m_EmissionEnabled = value; }
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        internal float m_Duration = 5f, m_Speed = 1f;
        internal bool m_Loop = true, m_PlayOnAwake = true, m_EmissionEnabled = true;
        internal MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        private bool m_Playing, m_Paused;
        private int m_Particles;
        private float m_StartTime;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public float time => m_Playing ? Math.Min(Time.time - m_StartTime, m_Duration) : 0f;

        private bool Running => m_Playing && (m_Loop || Time.time - m_StartTime < m_Duration / Math.Max(m_Speed, 0.0001f));
        public bool isPlaying => Running && !m_Paused;
        public bool isPaused => m_Paused;
        public bool isStopped => !Running;
        public bool isEmitting => isPlaying && m_EmissionEnabled;
        public int particleCount => Running ? m_Particles : 0;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            if (!m_Playing || !Running) m_StartTime = Time.time;
            m_Playing = true;
            m_Paused = false;
            if (withChildren) ForChildren(p => p.Play(false));
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { m_Playing = false; m_Paused = false; if (withChildren) ForChildren(p => p.Stop(false)); }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { m_Paused = true; if (withChildren) ForChildren(p => p.Pause(false)); }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { m_Particles = 0; if (withChildren) ForChildren(p => p.Clear(false)); }
        public void Emit(int count) { m_Particles += count; if (!m_Playing) { m_Playing = true; m_StartTime = Time.time; } }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => Running;

        private void ForChildren(Action<ParticleSystem> action)
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (p != this) action(p);
            }
        }
    }
}
