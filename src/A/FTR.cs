/*
 * Plays one-shot sounds through MasterAudio and names the sound group after the sound type.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Plays the racing game's sounds.
    /// </summary>
    public sealed class FTR : MonoBehaviour
    {
        public void BR(SoundType sound, string variation = null)
        {
            // Plays at full volume with no pitch override and no delay; a null variation leaves
            // the choice to the group.
            MasterAudio.PlaySoundAndForget(sound.ToString(), 1f, null, 0f, variation);
        }

        public void SR()
        {
        }

        public void HR()
        {
        }

        public void KR()
        {
        }
    }
}
