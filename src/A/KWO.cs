/*
 * Character screen activity that keeps the selected character name in PlayerPrefs under
 * "selected_character_name" and in gameData.OO.OO. ZN reloads the name from PlayerPrefs with
 * "Base" as default and binds ZO, AN hides ZO and writes the name back, and GN updates the
 * property, PlayerPrefs and the data together. Start subscribes three handlers that each set NO,
 * and RN records an animation so that NN can call ZO.QY on resume.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A {
	public sealed class KWO : GWO {
		public WEO ZO;
		private TJO gameData;
		private NMO gameManager;

		public bool NO;

		public SJO DN {
			// Looks up the selected name in gameData.CO.LO; gameData is only set in Start.
			get { return gameData.CO.LO[SelectedCharacterName]; }
		}

		private string pendingAnimation;
		private HWO activityManager;

		public string SelectedCharacterName {
			get { return selectedCharacterName; }
			private set { selectedCharacterName = value; }
		}

		public override string UP {
			get { return "Character"; }
		}

		private string selectedCharacterName;

		public override GameObject TP {
			get { return ZO.gameObject; }
		}

		public override bool QP {
			get { return true; }
		}

		public override bool BP {
			get { return true; }
		}

		public override bool ON {
			get { return true; }
		}

		public override LWO YN {
			get { return LWO.I; }
		}

		public override void ZN() {
			SelectedCharacterName = PlayerPrefs.GetString("selected_character_name", "Base");
			ZO.KY(this);
			ZO.gameObject.SetActive(true);
			pendingAnimation = null;
		}

		public override void NN() {
			base.NN();
			// Only an animation started by RN since the last ZN or NN triggers QY; the field is
			// cleared either way.
			if (pendingAnimation != null) {
				ZO.QY();
			}
			pendingAnimation = null;
		}

		public override void AN() {
			ZO.gameObject.SetActive(false);
			PlayerPrefs.SetString("selected_character_name", SelectedCharacterName);
		}

		[UsedImplicitly]
		private void Start() {
			gameData = JZY.CO<TJO>();
			gameManager = JZY.CO<NMO>();
			activityManager = JZY.CO<HWO>();
			gameData.ZO += OnDataChanged;
			gameManager.IO += OnStateChanged;
			JZY.CO<NWO>().KO += OnPause;
			// With no name stored in the data, LN resets to "Base", saving it to PlayerPrefs and
			// the data.
			if (gameData.OO.OO != null) {
				SelectedCharacterName = gameData.OO.OO;
			} else {
				LN();
			}
		}

		public void GN(string characterName) {
			SelectedCharacterName = characterName;
			PlayerPrefs.SetString("selected_character_name", SelectedCharacterName);
			gameData.OO.OO = characterName;
		}

		public SJO SN(string characterName) {
			return gameData.CO.LO[characterName];
		}

		public void LN() {
			GN("Base");
		}

		public void RN(string animationName, float duration) {
			ZO.TY(animationName, duration);
			pendingAnimation = animationName;
		}

		private void OnDataChanged() {
			NO = true;
		}

		private void OnStateChanged(bool state) {
			NO = true;
		}

		private void OnPause(NWO.PauseLength length) {
			// A zero length leaves NO unchanged.
			if (length != 0) {
				NO = true;
			}
		}
	}
}
