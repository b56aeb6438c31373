using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// The settings screen opened from the HUD: the sound and music volumes of the local settings,
	/// the language choice, the Play Games sign-in, sign-out and achievements, and the Facebook
	/// sign-out. Its title bar's close leaves it.
	/// </summary>
	public sealed class ARF : XTA
	{
		[SerializeField]
		[UsedImplicitly]
		private LRA view;

		[SerializeField]
		[UsedImplicitly]
		private Slider soundVolume;

		[SerializeField]
		[UsedImplicitly]
		private Slider musicVolume;

		[SerializeField]
		[UsedImplicitly]
		private XHA language;

		[SerializeField]
		[UsedImplicitly]
		private XHA playGamesSignIn;

		[SerializeField]
		[UsedImplicitly]
		private XHA playGamesSignOut;

		[SerializeField]
		[UsedImplicitly]
		private XHA achievements;

		[SerializeField]
		[UsedImplicitly]
		private XHA facebookSignOut;

		[SXF]
		private GooglePlusSocialLoginHelper playGames;

		[SXF]
		private AchievementManager achievementManager;

		[SXF]
		private FacebookSocialLoginHelper facebook;

		public override string LA
		{
			get
			{
				return "ARF";
			}
		}

		public override GameObject XMA
		{
			get
			{
				return view.gameObject;
			}
		}

		public override bool LMA
		{
			get
			{
				return true;
			}
		}

		protected override void Initialize()
		{
			base.Initialize();
			soundVolume.onValueChanged.AddListener(value => JRF.LA = value);
			musicVolume.onValueChanged.AddListener(value => JRF.QA = value);
		}

		public override void GMA()
		{
			view.TF = ZNF;
			language.LF = WW.TUF;
			playGamesSignIn.LF = playGames.TryToLoginToPGS;
			playGamesSignOut.LF = playGames.Logout;
			achievements.LF = achievementManager.ShowAchievements;
			facebookSignOut.LF = facebook.SignOut;
			soundVolume.SetValueWithoutNotify(JRF.LA);
			musicVolume.SetValueWithoutNotify(JRF.QA);
			view.gameObject.SetActive(true);
		}

		public override void QMA()
		{
			view.gameObject.SetActive(false);
		}

		public void ZNF()
		{
			WW.YWF(null);
		}
	}
}
