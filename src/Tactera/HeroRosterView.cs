/*
 * Drives the hero roster modal. Entering finds and shows the display view, registers this
 * controller with it and clears the refresh flag; Leaving hides the view. The display view calls
 * the public methods to open team edit, character info, level up, store and tutorial modals
 * through modalStateController, and reads Inventory and GameState. Setting RefreshViewOnResume
 * makes the next Resuming redraw the roster once.
 */
using UnityEngine;

namespace Tactera
{
	/// <summary>
	/// MonoBehaviour controlling the hero roster.
	/// </summary>
	public sealed class HeroRosterView : HfTView, IView
	{
		[SerializeField]
		private HeroRosterDisplayView view;

		[UiController]
		private GameStateController gameState;

		[UiController]
		private InventoryProvider inventoryProvider;

		[UiController]
		private TutorialController tutorialController;

		public override string ModalId
		{
			get { return "HeroRoster"; }
		}

		public override GameObject GameObject
		{
			get { return view.gameObject; }
		}

		public override bool HandlesAndroidBackButton
		{
			get { return true; }
		}

		public PlayerInventory Inventory
		{
			get { return inventoryProvider.Inventory; }
		}

		public GameStateController GameState
		{
			get { return gameState; }
		}

		public bool RefreshViewOnResume
		{
			get { return refreshViewOnResume; }
			set { refreshViewOnResume = value; }
		}

		/// <summary>
		/// Cleared on every Entering and by each Resuming that acts on it, so one request gives at
		/// most one refresh.
		/// </summary>
		private bool refreshViewOnResume = false;

		public override void Entering()
		{
			TryGetComponentFromObject(ref view);

			view.RegisterController(this);
			refreshViewOnResume = false;

			view.gameObject.SetActive(true);
		}

		public override void Resuming()
		{
			if (refreshViewOnResume == false)
			{
				return;
			}

			// The flag is cleared before Refresh, so later resumes skip redrawing until it is set
			// again.
			refreshViewOnResume = false;
			view.Refresh();
		}

		public override void Leaving()
		{
			view.gameObject.SetActive(false);
		}

		public void ShowTeamEditModal()
		{
			modalStateController.ShowTeamEdit(TeamEditType.OnlyEditTeam, null, -1);
		}

		/// <summary>
		/// Invoked by the back button on the modal canvas, hides the dialog box.
		/// </summary>
		public void CloseModal()
		{
			modalStateController.NavigateBack(null);
		}

		public void ShowCharacterInfoModal(string heroId)
		{
			// Both buttons first navigate back to close the character info modal, then open level
			// up or upgrade for the same heroId.
			modalStateController.ShowCharacterInfo(Inventory.Data.FindHeroById(heroId), true, heroId, new ModalButton[]
			{
				new ModalButton("hero.levelup", () =>
				{
					modalStateController.NavigateBack(null);
					modalStateController.ShowHeroLevelUp(heroId);
				}, ModalButtonView.ButtonStyle.Normal, false),
				new ModalButton("hero.upgrade", () =>
				{
					modalStateController.NavigateBack(null);
					modalStateController.ShowHeroUpgrade(heroId);
				}, ModalButtonView.ButtonStyle.Normal, false)
			});
		}

		public void ShowHeroUpgradeModalIfMax(string heroId)
		{
			var hero = Inventory.Data.FindHeroById(heroId);
			// The save-data entry is looked up by the found hero's Id. A hero at max level gets a
			// localized message instead of the level up modal.
			var heroInSaveData = gameState.Model.Battle.Heroes[hero.Id];
			if (hero.IsSingleHeroMaxLevel(heroInSaveData, gameState.Model.CharacterLevelUp))
			{
				modalStateController.ShowMessage(Loc.Get("levelup.maxlevel"), 0, false);
				return;
			}

			modalStateController.ShowHeroLevelUp(heroId);
		}

		public void ShowStore()
		{
			modalStateController.ShowStore();
		}

		public void ShowTutorial()
		{
			// With no current step the overlay is hidden and nothing else runs; step ids other
			// than the three cases below do nothing.
			if (tutorialController.CurrentStep == null)
			{
				modalStateController.HideTutorialOverlay();
				return;
			}

			var tutorialId = tutorialController.CurrentStep.Id;
			switch (tutorialId)
			{
				case "select_hero":
				{
					// Targets the archer at level 1, ascension 1; the upgrade step below targets
					// the same hero at level 10, ascension 1.
					var heroTransform = FindTutorialHero(1, 1);
					this.RunDeferred(() => modalStateController.ShowTutorial(heroTransform, OnTutorialDismissed, ArrowPosition.Right,
						Loc.Get(TutorialIds.GetFullTutorialId(tutorialId)), TextAnchor.MiddleCenter, true, true));
					break;
				}
				case "select_hero_upgrade":
				{
					var upgradeTransform = FindTutorialHero(10, 1);
					this.RunDeferred(() => modalStateController.ShowTutorial(upgradeTransform, OnTutorialDismissed, ArrowPosition.Right,
						Loc.Get(TutorialIds.GetFullTutorialId(tutorialId)), TextAnchor.MiddleCenter, true, true));
					break;
				}
				case "go_to_province":
				{
					// No overlay for this step: it opens the current province and dismisses the
					// tutorial at once.
					modalStateController.ShowProvince(gameState.Map.CurrentProvince, false);
					OnTutorialDismissed();
					break;
				}
			}
		}
		
		private RectTransform FindTutorialHero(int level, int ascensionLevel)
		{
			// Instances are prepared before the search. Each element checked is appended as
			// [id/level/ascension], so when nothing matches the logged error lists the whole
			// roster and null is returned.
			view.PrepareRosterInstances();
			var builder = new System.Text.StringBuilder("Couldn't find tutorial hero nomad_female_archer/" + level + "/" + ascensionLevel + " in roster ");

			foreach(var element in view.HeroRosterInstances)
			{
				var hero = element.Hero;
				builder.Append("[" + hero.Id + "/" + hero.Level + "/" + hero.AscensionLevel + "]");
				if (hero.Id == "nomad_female_archer" && hero.Level == level && hero.AscensionLevel == ascensionLevel)
				{
					return element.GetComponent<RectTransform>();
				}
			}
			Debug.LogError(builder.ToString());
			return null;
		}

		public bool IsHeroInAnyTeam(PlayerOwnedHero hero)
		{
			for (var i = 0; i < Inventory.Data.Teams.Count; i++)
			{
				var team = Inventory.Data.Teams[i];
				foreach (var teamMember in team.TeamMembers)
				{
					// Empty slots are skipped. The casts to object make this a reference
					// comparison, so only the same PlayerOwnedHero instance counts.
					if (teamMember.IsEmpty == false && (object)Inventory.Data.FindHeroById(teamMember.OwnedHeroId) == (object)hero)
					{
						return true;
					}
				}
			}
			return false;
		}

		private void OnTutorialDismissed()
		{
			modalStateController.CloseTutorialModal();
			tutorialController.SetTutorialActive(false);
		}
	}
}
