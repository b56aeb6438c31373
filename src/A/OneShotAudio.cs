/*
 * Holds the clips for one SoundType and plays one chosen at random, either through a supplied
 * AudioSource at a set volume or from a temporary 3D emitter placed at a world position.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    [System.Serializable]
    [Renamable]
    public sealed class OneShotAudio
    {
        public SoundType SoundEnum;
    
        public List<AudioClip> m_AudioClips;
    
        [Range(0f, 1f)]
        public float Volume = 1.0f;

        public void Play(AudioSource source)
        {
            var audioClipCount = m_AudioClips.Count;

            // The integer Random.Range excludes its maximum, so the index runs from 0 to count
            // minus 1. An empty list leaves no valid index.
            int randClip = UnityEngine.Random.Range(0, audioClipCount);

            var ac = m_AudioClips[randClip];

            source.PlayOneShot(ac, Volume);
        }

        public void Play(Vector3 pos)
        {
            var audioClipCount = m_AudioClips.Count;

            var randClip = UnityEngine.Random.Range(0, audioClipCount);

            var ac = m_AudioClips[randClip];

            var emitter = new GameObject(SoundEnum.ToString());
            emitter.transform.position = pos;
            var source = (AudioSource)emitter.AddComponent(typeof(AudioSource));
            source.clip = ac;
            source.spatialBlend = 1; //1.0f is 3d
            source.volume = Volume;
            // The sound plays at full volume within 15 units and attenuates out to 200 units.
            source.minDistance = 15.0f;
            source.maxDistance = 200.0f;

            source.Play();

            // The lifetime is the clip length times timeScale, floored at 0.01. For example, a 2 s
            // clip gives 1 s at timeScale 0.5, and 0.02 s at timeScale 0.
            UnityEngine.Object.Destroy(emitter, ac.length * (UnityEngine.Time.timeScale < .01f ? .01f : UnityEngine.Time.timeScale));
        }
    }
}
