using DarkTonic.MasterAudio;
using UnityEngine;

namespace A
{
    public sealed class SoundController : MonoBehaviour
    {
        public void QueuePlayImmediately(SoundType sound)
        {
            MasterAudio.PlaySoundAndForget(sound.ToString());
        }
    }
}
