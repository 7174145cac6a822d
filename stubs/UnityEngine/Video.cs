// Stand-in for Unity's engine (UnityEngine.Video): VideoPlayer plays for no time: the frame after Play it reports
// loopPointReached and stops.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private bool m_Playing;

        public event EventHandler loopPointReached;

        public bool isPlaying => m_Playing;
        public void Play() => m_Playing = true;
        public void Pause() => m_Playing = false;

        private void Update()
        {
            if (!m_Playing) return;
            m_Playing = false;
            loopPointReached?.Invoke(this);
        }
    }
}
