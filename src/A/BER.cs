/*
 * Character-selection activity that keeps the chosen character name in PlayerPrefs and in
 * data.SelectedCharacter, and sets IsDirty on sync and pause events. Start resolves services from
 * Registry and seeds the name. TER pushes this activity and calls NC, and pops it and calls VC,
 * which writes the name back to PlayerPrefs. TransitionTo records a pending transition so that AC
 * can reset the behaviour's appearance on resume.
 */
using JetBrains.Annotations;
using UnityEngine;
using P31.Meter.LoadScripts;
using P31.Meter.AnalyticsEvents;

namespace A
{
	# pragma warning disable 1591
	public sealed class BER : DER
	# pragma warning restore 1591
	{
		public TKR Behaviour;

		private SPR data;
		private OHR connection;

		public bool IsDirty;
		
		private string transitionAtEnd;
		
		private TER manager;

		/// <summary>
		/// Returns whatever definition data.NR.DR.AR gives for the current name.
		/// </summary>
		public DPR Character => data.NR.DR.AR(SelectedCharacterName);

		private string selectedCharacterName;
		public string SelectedCharacterName
		{
			get { return selectedCharacterName; }
			private set { selectedCharacterName = value; }
		}

		public override string BW => "Character";
		public override GameObject YW => Behaviour.gameObject;
		public override bool XW => true;
		public override bool SW => true;
		public override bool KW => true;
		public override QER LW => QER.Basic;

		public override void NC()
		{
			// The PlayerPrefs value, or "Base" when the key is absent, overrides whatever Start
			// read from data.
			SelectedCharacterName = PlayerPrefs.GetString("selected_character_name", "Base");
			Behaviour.AddActivity(this);
			Behaviour.gameObject.SetActive(true);
			transitionAtEnd = null;
		}
		
		public override void AC()
		{
			base.AC();
			// The appearance is reset only if TransitionTo ran since the last NC or AC. The field
			// is then cleared, so the reset happens once.
			if (transitionAtEnd != null)
			{
				Behaviour.CharacterAppearanceReset();
			}

			transitionAtEnd = null;
		}
		
		public override void VC()
		{
			Behaviour.gameObject.SetActive(false);
			PlayerPrefs.SetString("selected_character_name", SelectedCharacterName);
		}
		
		[UsedImplicitly]
		private void Start()
		{
			data = Registry.Get<SPR>();
			connection = Registry.Get<OHR>();
			manager = Registry.Get<TER>();
			data.CharactersVariableChanged += OnCharactersDesynced;
			connection.NetworkReconnected += OnCharactersResyncedSuccessfully;
			Registry.Get<OER>().PR += OnGamePause;

			// When data holds no selection, SetInitialCharacterAppearance stores "Base" in both
			// PlayerPrefs and data through ChangeSelectedCharacter.
			if (data.SelectedCharacter.Value != null)
			{
				SelectedCharacterName = data.SelectedCharacter.Value;
			}
			else
			{
				SetInitialCharacterAppearance();
			}
		}

		public void ChangeSelectedCharacter(string characterName)
		{
			SelectedCharacterName = characterName;
			PlayerPrefs.SetString("selected_character_name", SelectedCharacterName);
			data.SelectedCharacter.Value = characterName;
		}

		public DPR GetMasterCharacter(string name)
		{
			return data.NR.DR.AR(name);
		}

		public void SetInitialCharacterAppearance()
		{
			ChangeSelectedCharacter("Base");
		}
		
		public void TransitionTo(string characterName, float duration)
		{
			Behaviour.TransitionToCharacter(characterName, duration);
			transitionAtEnd = characterName;
		}

		private void OnCharactersDesynced()
		{
			IsDirty = true;
		}

		private void OnCharactersResyncedSuccessfully(bool obj)
		{
			IsDirty = true;
		}

		private void OnGamePause(OER.PauseLength time)
		{
			// Short pauses leave the flag untouched; every other PauseLength marks the activity
			// dirty.
			if (time != OER.PauseLength.Short)
			{
				IsDirty = true;
			}
		}
	}
}
