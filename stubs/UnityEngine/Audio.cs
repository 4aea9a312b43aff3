// Stands in for the Unity engine's audio types: AudioClip, a blank asset, and AudioSource, which keeps what it
// was told to play. Nothing is heard; a blank clip has no length, so only a looping sound stays playing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        bool m_Playing;
        internal AudioClip m_LastOneShot;

        public bool isPlaying
        {
            get { return m_Playing && loop && clip != null && isActiveAndEnabled; }
        }

        public void Play()
        {
            m_Playing = clip != null;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        // Plays clip once over whatever the source plays, at volumeScale of its volume.
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && volumeScale > 0f)
                m_LastOneShot = clip;
        }
    }
}
