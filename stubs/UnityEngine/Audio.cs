// Stand-in for Unity's engine (UnityEngine): AudioSource and AudioListener. Silent: a source keeps its settings and plays for its
// clip's length on the frame clock (a blank clip lasts 0 s), so isPlaying reads as in Unity.
using System;

namespace UnityEngine
{
    public sealed class AudioListener : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_Time, m_OneShotUntil;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => m_Playing;

        public void Play()
        {
            m_Playing = clip != null;
            m_Time = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
            m_OneShotUntil = 0f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            m_OneShotUntil = Math.Max(m_OneShotUntil, Time.realtimeSinceStartup + clip.length);
            m_Playing = true;
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null && !m_Playing) Play();
        }

        private void OnDisable() => Stop();

        private void Update()
        {
            if (!m_Playing) return;
            m_Time += Time.unscaledDeltaTime;
            float length = clip != null ? clip.length : 0f;
            if (m_Time < length) return;
            if (loop && length > 0f) m_Time %= length;
            else if (Time.realtimeSinceStartup >= m_OneShotUntil) Stop();
        }
    }
}
