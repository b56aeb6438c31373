/*
 * Plays a sound effect on the AudioSubsystem that SystemManager finds.
 */
namespace A
{
    public static class Sounds
    {
        public static void Play(SoundType sound)
        {
            SystemManager.GetSystem<AudioSubsystem>().PlaySfx(sound);
        }
    }
}
