using DarkTonic.MasterAudio;

namespace Com.IxlaVex.Rope {
	public static class Sound {
		/// <summary>
		/// Plays the sound group named after the sound.
		/// </summary>
		public static void Play(SoundType sound) {
			MasterAudio.PlaySoundAndForget(sound.ToString());
		}
	}
}
