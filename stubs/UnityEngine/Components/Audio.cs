// Stands in for the engine's audio components: AudioSource keeps what it was told to play (silently, on the frame clock) and AudioListener marks the ear.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] float m_Started;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;

        // Playing from Play until Stop or Pause, and for a clip that does not loop, until its length has passed.
        public bool isPlaying
        {
            get { return m_Playing && (loop || clip == null || clip.length <= 0f || Time.time - m_Started < clip.length); }
        }

        public void Play()
        {
            m_Playing = true;
            m_Started = Time.time;
        }

        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AudioListener : Behaviour { }
}
