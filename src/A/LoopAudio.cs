/*
 * Wraps one looping AudioSource under a SoundType so AudioSubsystem can play, pause, resume and
 * stop it. Stop does nothing while QXA.Quitting is set.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    [System.Serializable]
    [Renamable]
    public sealed class LoopAudio
    {
        public SoundType SoundEnum;
        public AudioSource Mixer;

        public void Play()
        {
            Mixer.Play();
        }
        public void Pause()
        {
            Mixer.Pause();
        }
        public void UnPause()
        {
            Mixer.UnPause();
        }
        public void Stop()
        {
            if (QXA.Quitting)  { return; }
            
            Mixer.Stop();
        }
    }
}
