// Stand-in of the Master Audio asset (DarkTonic.MasterAudio): the calls are accepted and no sound plays.
using System;

namespace DarkTonic.MasterAudio
{
    public partial class MasterAudio
    {
        public static float MasterVolumeLevel { get; set; } = 1f;

        public static float PlaylistMasterVolume { get; set; } = 1f;

        public static void PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
        }

        // Hands back a result whose variation takes the volume/stop calls and does nothing.
        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
        {
            return new PlaySoundResult(new SoundGroupVariation(sType, volumePercentage));
        }

        public static void StopAllOfSound(string sType)
        {
        }

        public static void FadeOutAllOfSound(string sType, float fadeTime)
        {
        }

        public static void SetGroupVolume(string sType, float volumeLevel)
        {
        }

        // With nothing playing the fade is over at once, so the completion callback runs now.
        public static void FadeSoundGroupToVolume(string sType, float newVolume, float fadeTime, Action completionCallback = null)
        {
            if (completionCallback != null)
            {
                completionCallback();
            }
        }

        public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
        {
        }

        public static void ChangePlaylistByName(string playlistName)
        {
        }
    }

    public partial class PlaySoundResult
    {
        public PlaySoundResult(SoundGroupVariation variation)
        {
            ActingVariation = variation;
        }

        public SoundGroupVariation ActingVariation { get; private set; }
    }

    public partial class SoundGroupVariation
    {
        public SoundGroupVariation(string groupName, float volume)
        {
            GroupName = groupName;
            Volume = volume;
        }

        public string GroupName { get; private set; }

        public float Volume { get; private set; }

        public void AdjustVolume(float volumePercentage)
        {
            Volume = volumePercentage;
        }

        public void FadeToVolume(float newVolume, float fadeTime)
        {
            Volume = newVolume;
        }

        public void Stop(bool stopEndDetection = false)
        {
        }
    }

    // Marks a string field that names a sound group.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public partial class SoundGroupAttribute : Attribute
    {
    }

    // A named custom event that a receiver listens to.
    public partial class AudioEventGroup
    {
        public string customEventName;
    }
}
