// Stand-in for Unity's engine (UnityEngine.Video): VideoPlayer plays for no time: the frame after Play it reports loopPointReached
// (and stops unless looping).
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

    public sealed class VideoClip : Object
    {
        public double length { get; set; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private bool m_Playing, m_Paused, m_Prepared;

        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event ErrorEventHandler errorReceived;

        public VideoClip clip { get; set; }
        public string url { get; set; }
        public VideoSource source { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public Texture targetTexture { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool waitForFirstFrame { get; set; } = true;
        public bool skipOnDrop { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public bool isPlaying => m_Playing && !m_Paused;
        public bool isPaused => m_Paused;
        public bool isPrepared => m_Prepared;
        public double time { get; set; }
        public double length => 0;
        public long frame => 0;

        public void Prepare()
        {
            if (m_Prepared) return;
            m_Prepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            Prepare();
            bool was = m_Playing;
            m_Playing = true;
            m_Paused = false;
            if (!was) started?.Invoke(this);
        }

        public void Pause() => m_Paused = true;

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Prepared = false;
            time = 0;
        }

        private void OnEnable()
        {
            if (playOnAwake && !m_Playing) Play();
        }

        private void OnDisable() => Stop();

        private void Update()
        {
            if (!isPlaying) return;
            if (!isLooping) m_Playing = false;
            loopPointReached?.Invoke(this);
        }
    }
}
