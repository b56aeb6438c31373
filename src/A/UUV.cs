using UnityEngine;

namespace A
{
	/// <summary>
	/// Panel of the friendly tournament creation screen, with the services it uses.
	/// </summary>
	public sealed class UUV : MonoBehaviour
	{
		public LLV Screen { get; private set; }
		public TER Screens { get; private set; }
		public AudioSubsystem Sounds { get; private set; }
		public QXV Account { get; private set; }
		public OHR Session { get; private set; }
		public FacebookSocialLoginHelper FacebookLogin { get; private set; }

		public void TV(LLV screen, TER screens, AudioSubsystem sounds, QXV account, OHR session, FacebookSocialLoginHelper facebookLogin)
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
