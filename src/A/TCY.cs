/*
 * Drives a menu panel with play, friendly-tournament, global-tournament and optional new-feature
 * buttons. ZY injects collaborators once and subscribes to the global tournament state event.
 * OnEnable then wires the buttons and refreshes both tournament sections, so it relies on ZY
 * having run first. PY and NY each compare the player's XY with a required level from config and
 * swap the lock visuals and materials to match.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class TCY : MonoBehaviour
	{
		private GKO screenManager;
		private MKO soundPlayer;
		private TJO gameConfig;
		private NMO playerData;
		private FacebookLoginHelper facebookLoginHelper;
		private HWO tournamentService;
		/// <summary>
		/// Makes ZY a one-time call: later calls return before subscribing to the event again.
		/// </summary>
		private bool initialized;
		public Button PO;
		public Button NO;
		public Button AO;
		public YNY VO;
		public YNY DO;
		public Button GO;
		public Image SO;
		public Image LO;
		public Image RO;
		public Image HO;
		public GameObject WO;
		public GameObject KO;
		public GameObject JO;
		public GameObject XO;
		public GameObject FO;
		public YNY UO;
		public GameObject TO;
		public GameObject QO;
		public GameObject MO;
		public GameObject BO;
		public GameObject EO;
		public YNY IO;
		public Material CY;
		public Material OY;
		[UsedImplicitly]
		private void Start()
		{
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			this.PO.onClick.AddListener(OnPlayButtonClicked);
			this.NO.onClick.AddListener(OnFriendlyTournamentClicked);
			AO.onClick.AddListener(OnGlobalTournamentClicked);
			this.GO.gameObject.SetActive(this.gameConfig.CO.GO);
			// TBO.YO is applied to GO only when TBO.I returns false for it.
			if (!TBO.I(this.GO))
			{
				TBO.YO(this.GO);
			}
			this.GO.onClick.AddListener(OnNewFeatureClicked);
			this.PY();
			NY();
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			this.PO.onClick.RemoveAllListeners();
			this.NO.onClick.RemoveAllListeners();
			AO.onClick.RemoveAllListeners();
			this.GO.onClick.RemoveAllListeners();
		}

		public void ZY(GKO screens, MKO sounds, TJO config, NMO data, FacebookLoginHelper facebook, HWO tournaments)
		{
			if (this.initialized) return;
			screenManager = screens;
			soundPlayer = sounds;
			gameConfig = config;
			playerData = data;
			facebookLoginHelper = facebook;
			tournamentService = tournaments;
			tournamentService.TO.JZ += OnGlobalTournamentStateChanged;
			initialized = true;
		}

		public void PY()
		{
			int requiredLevel = gameConfig.CO.TO.Z;
			// With a required level of 5, an XY of 4 locks the section: NO is disabled, FO and JO
			// show, and both images take OY.
			bool unlocked = playerData.XY >= requiredLevel;
			// Both the logging-in and the not-logged-in states count as connecting, which disables
			// the friendly button even when it is unlocked and shows KO.
			bool connectingFb = facebookLoginHelper.CurrentState == FacebookLoginHelper.State.LoggingIn || facebookLoginHelper.CurrentState == FacebookLoginHelper.State.NoLogin;
			NO.interactable = unlocked && !connectingFb;

			KO.SetActive(connectingFb);
			int count = tournamentService.XO.NV();
			// The count badge needs a logged-in state and at least one active tournament, but its
			// text is set either way.
			VO.gameObject.SetActive(facebookLoginHelper.CurrentState == FacebookLoginHelper.State.LoggedIn && count > 0);
			VO.PY("friendlytournaments.active", count);

			WO.SetActive(unlocked);
			XO.SetActive(unlocked);
			FO.SetActive(!unlocked);
			JO.SetActive(!unlocked);

			UO.PY("tierselection.requiredlevel.label", requiredLevel);
			SO.material = unlocked ? CY : OY;
			LO.material = unlocked ? CY : OY;
		}

		public void NY()
		{
			int requiredLevel = gameConfig.CO.QO.Z;
			bool unlocked = playerData.XY >= requiredLevel;
			// Unlike the friendly button, this one depends on level alone.
			AO.interactable = unlocked;
			KXO myData = tournamentService.TO.HG();
			// A null result from HG hides the position label.
			if (myData != null)
			{
				DO.gameObject.SetActive(true);
				DO.PY("globaltournaments.position", myData.OwnPosition.ZY());
			}
			else
			{
				DO.gameObject.SetActive(false);
			}

			TO.SetActive(unlocked);
			BO.SetActive(unlocked);
			EO.SetActive(!unlocked);
			MO.SetActive(!unlocked);

			IO.PY("tierselection.requiredlevel.label", requiredLevel);
			RO.material = unlocked ? CY : OY;
			HO.material = unlocked ? CY : OY;
		}

		private void OnPlayButtonClicked()
		{
			screenManager.VS();
			soundPlayer.JO(SoundType.Tap);
		}

		private void OnFriendlyTournamentClicked()
		{
			screenManager.SS();
			soundPlayer.JO(SoundType.Tap);
		}

		private void OnGlobalTournamentClicked()
		{
			screenManager.LS();
			soundPlayer.JO(SoundType.Tap);
		}

		private void OnNewFeatureClicked()
		{
			TBO.CO(this.GO);
			screenManager.DS();
			soundPlayer.JO(SoundType.Tap);
		}

		private void OnGlobalTournamentStateChanged(bool active)
		{
			// Only QO reacts to the event; the rest of the section updates in NY.
			QO.SetActive(active);
		}
	}
}
