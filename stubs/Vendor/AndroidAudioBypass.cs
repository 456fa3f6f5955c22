// Stand-in for the AndroidAudioBypass plug-in (a native Android sound player): there is no sound
// device here, so a source keeps its fields and its registered, playing and paused state.
namespace AndroidAudioBypass
{
    public class BypassAudioSource
    {
        public string m_audioFile;
        public bool m_loop;
        public int m_priority;
        public float m_rate = 1f;
        public float m_volume = 1f;
        public bool IsRegistered { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsPaused { get; private set; }

        public BypassAudioSource() { }
        public void Register() { IsRegistered = true; }
        public void Play() { IsPlaying = true; IsPaused = false; }
        public void Pause() { if (IsPlaying) IsPaused = true; }
        public void Resume() { IsPaused = false; }
        public void Stop() { IsPlaying = false; IsPaused = false; }
    }
}
