using DarkTonic.MasterAudio;

namespace Pellevex
{
    /// <summary>
    /// Both kinds of sound play the sound group named after the sound.
    /// </summary>
    public static class Sounds
    {
        public static void PlaySfx(SoundType sound)
        {
            MasterAudio.PlaySoundAndForget(sound.ToString());
        }

        public static void PlayUiSfx(SoundType sound)
        {
            MasterAudio.PlaySoundAndForget(sound.ToString());
        }
    }
}
