// Stand-in of Unity's audio types (AudioSource, AudioClip, AudioListener, UnityEngine.Audio.AudioMixer):
// settings and play state are kept, no sound is made.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public partial class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Stores any name and returns true; Unity returns false for a name the mixer does not
            // expose.
            m_Parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Parameters.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public partial class AudioSource : Behaviour
    {
        private bool m_Paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Stays true until Stop or Pause; Unity clears it when the clip ends.
            isPlaying = true;
            m_Paused = false;
        }

        public void Stop()
        {
            isPlaying = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                isPlaying = false;
                m_Paused = true;
            }
        }

        public void UnPause()
        {
            if (m_Paused)
            {
                isPlaying = true;
                m_Paused = false;
            }
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public partial class AudioListener : Behaviour
    {
    }
}
