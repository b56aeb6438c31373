using UnityEngine;

namespace A
{
	/// <summary>
	/// Panel of the friendly tournament creation screen, with the services it uses.
	/// </summary>
	public sealed class UUV : MonoBehaviour
	{
		public LLV Screen { get; private set; }
		public ELV Screens { get; private set; }
		public AudioSubsystem Sounds { get; private set; }
		public QXV Account { get; private set; }
		public KCV Session { get; private set; }
		public FacebookSocialLoginHelper FacebookLogin { get; private set; }

		public void TV(LLV screen, ELV screens, AudioSubsystem sounds, QXV account, KCV session, FacebookSocialLoginHelper facebookLogin)
		{
			Screen = screen;
			Screens = screens;
			Sounds = sounds;
			Account = account;
			Session = session;
			FacebookLogin = facebookLogin;
		}
	}
}
