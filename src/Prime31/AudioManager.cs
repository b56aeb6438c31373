using DarkTonic.MasterAudio;
using UnityEngine;

namespace Prime31
{
	public sealed class AudioManager : MonoBehaviour
	{
		/// <summary>
		/// Plays the sound group named after the sound.
		/// </summary>
		public void PlayOneShot(SoundType sound)
		{
			MasterAudio.PlaySoundAndForget(sound.ToString());
		}
	}
}
