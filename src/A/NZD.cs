/*
 * Character-selection activity: entering restores the chosen name from PlayerPrefs and shows the
 * ND panel, and leaving hides the panel and saves the name back. Start subscribes MarkChanged to
 * the GUD's VD event and takes the name from game.DD.DD, or resets it to "Base" when that is null.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class NZD : GID
	{
		public RGD ND;
		private GUD game;
		public bool BD;
		private string selectedCharacterName;

		public IUD WB => game.FD.WD[SelectedCharacterName];

		public string SelectedCharacterName
		{
			get
			{
				return selectedCharacterName;
			}
			private set
			{
				selectedCharacterName = value;
			}
		}

		public override string PV => "Character";

		public override GameObject SV => ND.gameObject;

		public override bool CV => true;

		public override bool GV => true;

		public override bool LV => true;

		public override LID QV => LID.Z;

		public override void DB()
		{
			// Falls back to "Base" when nothing is stored, replacing whatever Start picked.
			SelectedCharacterName = PlayerPrefs.GetString("selected_character_name", "Base");
			ND.ON(this);
			ND.gameObject.SetActive(value: true);
		}

		public override void BB()
		{
			ND.gameObject.SetActive(value: false);
			PlayerPrefs.SetString("selected_character_name", SelectedCharacterName);
		}

		[UsedImplicitly]
		private void Start()
		{
			game = QFN.FD<GUD>();
			game.VD += MarkChanged;
			if (game.DD.DD != null)
			{
				SelectedCharacterName = game.DD.DD;
			}
			else
			{
				TB();
			}
		}

		public void YB(string characterName)
		{
			SelectedCharacterName = characterName;
			PlayerPrefs.SetString("selected_character_name", SelectedCharacterName);
			// Writes the choice to both PlayerPrefs and game.DD.DD, keeping the two in step.
			game.DD.DD = characterName;
		}

		public IUD AB(string characterName)
		{
			return game.FD.WD[characterName];
		}

		public void TB()
		{
			YB("Base");
		}

		private void MarkChanged()
		{
			BD = true;
		}
	}
}
