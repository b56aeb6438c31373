/*
 * Plays game music and sound effects, and applies the player's mute settings through the mixer.
 * Awake builds lookup maps from the inspector lists of one-shot and looping sounds and registers
 * the component with SystemManager. One frame after enabling, GameStarted applies the saved
 * settings and subscribes to GameSystem's view-opened event. Each opened view's music track starts
 * a crossfade coroutine, and m_IsSwitchingMusic makes queued switches wait for the running fade to
 * finish. A SoundType with no entry only logs a warning, and only when guarded debugging is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using JetBrains.Annotations;
using Backtrace.Unity.Model;

namespace A
{   
    public sealed class AudioSubsystem : MonoBehaviour
    {
        /* MEMBERS */

        private const float FADE_TIME_SECONDS = 1.0f;

        /// <summary>
        /// Mixer whose exposed "MusicVolume" and "SoundsVolume" parameters are written by the mute
        /// and unmute methods.
        /// </summary>
        public AudioMixer RM = null;

        [Header("Music")]
        public AudioSource m_GameplayMusic = null;
        public AudioSource m_HomeMusic = null;

        [Header("Sfx")]
        public AudioSource m_SfxAudioSource = null;

        /// <summary>
        /// Copied into a map keyed by SoundEnum in Awake. The loop list is also walked directly by
        /// the stop, pause and resume-all methods.
        /// </summary>
        public List<OneShotAudio> OneShotSfx = null;
        public List<LoopAudio> LoopSfx = null;

        /// <summary>
        /// Only Gameplay and Home have entries, so SwitchMusic must handle None and Unchanged
        /// before it indexes this map.
        /// </summary>
        private MusicTrackAudioMap m_Audio;
        private MusicTrack m_CurrentTrack;
        /// <summary>
        /// True from the start of a fade until its final volumes are set, so later SwitchMusic
        /// calls spin until it clears.
        /// </summary>
        private bool m_IsSwitchingMusic;

        private OneShotSfxMap m_SoundToOneShotSFXMap;
        private LoopSfxMap m_SoundToLoopSFXMap;

        private DataSystem m_DataSystem;

        private AudioListener m_Listener;
    
        /* METHODS */
        [UsedImplicitlyAttribute]
        private void Awake()
        {
            // Any track other than Gameplay, Home, None or Unchanged has no source here and must
            // not reach SwitchMusic.
            m_Audio = new MusicTrackAudioMap
            {
                {MusicTrack.Gameplay, m_GameplayMusic},
                {MusicTrack.Home, m_HomeMusic}
            };

            m_SoundToOneShotSFXMap = new OneShotSfxMap();
            foreach (var sound in OneShotSfx)
            {
                m_SoundToOneShotSFXMap.Add(sound.SoundEnum, sound);
            }

            m_SoundToLoopSFXMap = new LoopSfxMap();
            foreach (var sound in LoopSfx)
            {
                m_SoundToLoopSFXMap.Add(sound.SoundEnum, sound);
            }

            // Registration lets other systems fetch this component with SystemManager.GetSystem.
            SystemManager.AddSystem(this);

            // The listener sits on the same GameObject. CheckMusicTrackChanged switches it back on
            // if it is disabled.
            m_Listener = GetComponent<AudioListener>();
        }
        
        [UsedImplicitlyAttribute]
        private void OnEnable()
        {
            // Deferring to the next frame lets GameStarted look up DataSystem and GameSystem after
            // this frame's Awake and OnEnable calls have run.
            CoroutineUtils.RunNextFrame(this, GameStarted); 
        }
        
        /// <summary>
        /// Each view opening starts its own coroutine. If a fade is already running, the new
        /// request waits, then compares its track with the updated current track.
        /// </summary>
        private void CheckMusicTrackChanged(AView a)
        {
            if (!m_Listener.enabled)
            {
                m_Listener.enabled = true;
            }

            StartCoroutine(SwitchMusic(a.MusicTrack));
        }

        /// <summary>
        /// Crossfades over FADE_TIME_SECONDS. The outgoing source falls from 1 to 0 while the
        /// incoming one rises from 0 to 1, then the outgoing source is stopped and the incoming one
        /// is pinned at full volume.
        /// </summary>
        public IEnumerator SwitchMusic(MusicTrack track)
        {
            while (m_IsSwitchingMusic) yield return null;

            // This check runs after the wait, so a queued request for the track that was just
            // faded in exits without touching the flag.
            if (track == MusicTrack.Unchanged || track == m_CurrentTrack) yield break;

            m_IsSwitchingMusic = true;

            var outTrack = m_CurrentTrack == MusicTrack.None ? null : m_Audio[m_CurrentTrack];
            var inTrack = track == MusicTrack.None ? null : m_Audio[track];

            if (inTrack != null)
            {
                // Starting at zero means the first frame of the fade is silent instead of a jump
                // to full volume.
                inTrack.volume = 0;
                inTrack.Play();
            }

            // Elapsed time comes from PreciseClock, so the fade length does not depend on frame
            // rate.
            var clock = PreciseClock.Instance;
            var startTime = clock.Seconds;

            while (clock.Seconds - startTime < FADE_TIME_SECONDS)
            {
                // For example, 0.25 s into a 1 s fade gives t = 0.25, so the outgoing track plays
                // at 0.75 and the incoming one at 0.25.
                float t = (float)(clock.Seconds - startTime) / FADE_TIME_SECONDS;

                if (outTrack != null)
                    outTrack.volume = (1 - t);

                if (inTrack != null)
                    inTrack.volume = t;

                yield return null;
            }

            if (outTrack != null)
                outTrack.Stop();

            // The last loop frame leaves t below 1, so the volume is set exactly to full here.
            if (inTrack != null)
                inTrack.volume = 1;

            m_CurrentTrack = track;

            m_IsSwitchingMusic = false;
        }

        /// <summary>
        /// Without a position the clip plays through the shared 2D source. With a position,
        /// OneShotAudio spawns a temporary 3D emitter.
        /// </summary>
        public void PlaySfx(SoundType type, Vector3? pos = null)
        {
            if (type == SoundType.None) return;

            OneShotAudio sfx;
            if (m_SoundToOneShotSFXMap.TryGetValue(type, out sfx))
            {
                if (!pos.HasValue)
                {
                    sfx.Play(m_SfxAudioSource);
                }
                else
                {
                    sfx.Play(pos.Value);
                }
            }
            else
            {
                if (GuardedDebug.IsEnabled)
                {
                    UnityEngine.Debug.LogWarning("Sound " + type + " not found in AudioManager One Shot Sfx!");
                }
            }
        }

        public void PlayLoopSFX(SoundType type)
        {
            if (type == SoundType.None) return;

            LoopAudio sfx;
            if (m_SoundToLoopSFXMap.TryGetValue(type, out sfx))
            {
                sfx.Play();
            }
            else
            {
                if (GuardedDebug.IsEnabled)
                {
                    UnityEngine.Debug.LogWarning("Sound " + type + " not found in AudioManager Loop Sfx!");
                }
            }
        }

        public void PauseLoopSFX(SoundType type)
        {
            if (type == SoundType.None) return;

            LoopAudio sfx;
            if (m_SoundToLoopSFXMap.TryGetValue(type, out sfx))
            {
                sfx.Pause();
            }
            else
            {
                if (GuardedDebug.IsEnabled)
                {
                    UnityEngine.Debug.LogWarning("Sound " + type + " not found in AudioManager Loop Sfx!");
                }
            }
        }

        public void StopLoopSFX(SoundType type)
        {
            if (type == SoundType.None) return;

            LoopAudio sfx;
            if (m_SoundToLoopSFXMap.TryGetValue(type, out sfx))
            {
                sfx.Stop();
            }
            else
            {
                if (GuardedDebug.IsEnabled)
                {
                    UnityEngine.Debug.LogWarning("Sound " + type + " not found in AudioManager Loop Sfx!");
                }
            }
        }

        /// <summary>
        /// These act on every entry in the list, whether or not the sound is currently playing.
        /// </summary>
        public void StopAllLoopSfxs()
        {
            for (var i = 0; i < LoopSfx.Count; i++)
            {
                LoopSfx[i].Stop();
            }
        }

        public void PauseAllLoopSfxs()
        {
            for (int i = 0; i < LoopSfx.Count; i++)
            {
                LoopSfx[i].Pause();
            }
        }

        public void ResumeAllLoopSfxs()
        {
            for (int i = 0; i < LoopSfx.Count; i++)
            {
                LoopSfx[i].UnPause();
            }
        }

        public void MuteMusic()
        {   
            // -80 dB is the mixer's floor and effectively silences the group. 0 dB leaves it
            // unattenuated.
            RM.SetFloat("MusicVolume", -80.0f);
        }

        public void UnmuteMusic()
        {
            RM.SetFloat("MusicVolume", 0.0f);
        }

        public void MuteSFX()
        {
            RM.SetFloat("SoundsVolume", -80.0f);
        }

        public void UnmuteSFX()
        {
            RM.SetFloat("SoundsVolume", 0.0f);
        }
        
        /// <summary>
        /// Needs m_DataSystem, which is assigned in GameStarted before this is first called.
        /// </summary>
        public void CheckVolume()
        {
            if (m_DataSystem.Settings.MusicOn)
            {
                UnmuteMusic();
            }
            else
            {
                MuteMusic();
            }

            if (m_DataSystem.Settings.SoundEffectsOn)
            {
                UnmuteSFX();
            }
            else
            {
                MuteSFX();
            }
        }

        private void GameStarted()
        {
            if (m_DataSystem == null)
            {
                m_DataSystem = SystemManager.GetSystem<DataSystem>();
            }

            CheckVolume();
            
            GameSystem gameSystem = SystemManager.GetSystem<GameSystem>();
            gameSystem.ViewOpened += CheckMusicTrackChanged;
            // If a view is already open, its track is applied at once, because no ViewOpened event
            // will fire for it.
            if (gameSystem.HasActiveView)
                CheckMusicTrackChanged(gameSystem.ActiveView);
        }

        [Serializable]
        [Renamable]
        private sealed class MusicTrackAudioMap : SerializableDictionary<MusicTrack, AudioSource>
        {
        }

        [Serializable]
        [Renamable]
        private sealed class OneShotSfxMap : SerializableDictionary<SoundType, OneShotAudio>
        {
            /// <summary>
            /// The enum-specific comparer compares SoundType values directly and hashes them by
            /// their integer value.
            /// </summary>
            public OneShotSfxMap() : base(new SoundTypeEqualityComparer())
            {
            }
        }

        [Serializable]
        [Renamable]
        private sealed class LoopSfxMap : SerializableDictionary<SoundType, LoopAudio>
        {
            public LoopSfxMap() : base(new SoundTypeEqualityComparer())
            {
            }
        }
    }
}
