/*
 * Drives the team-preparation screen shown before a battle. A caller first sets the target level,
 * fortress and team with SetPendingLevel. OnShow then looks up the stage definition for PvE or
 * quest modes, initialises the view and may start the battle-items tutorial. The view calls back
 * into the public methods to swap team compositions, show dialogs and start a fight.
 * CheckIfCanStartLevel rejects an empty team and then routes to the PvE, titan or quest start
 * path, each of which checks energy before loading. Quest mode also listens for team changes
 * between OnShow and OnHide, and ShowTutorialStep maps the current tooltip id to the UI element it
 * highlights and the callback that advances the tutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Map;
using GameLogic.Shop;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using UI;
using UnityEngine;

namespace MobileLegend.Scenes
{
    public sealed partial class TeamEditing : Scene, ITeamEditingContext
    {
        //=========================================================================
        // Public attributes
        //=========================================================================

        private LevelDefinition _stageDefinition;

        /// <summary>
        /// The view that renders the screen. SetPendingLevel makes sure it is loaded before writing
        /// to it, and OnShow and OnHide switch its GameObject on and off.
        /// </summary>
        [UnityEngine.SerializeField]
        private TeamEditingViewController _sceneView;

        /// <summary>
        /// Injected services. _teamEditing supplies Player and raises TeamsChanged, _tutorial holds
        /// the current tooltip, _quests decides quest refreshes and _alliance gates titan battles.
        /// </summary>
        [Inject]
        private GameService _gameService;
        [Inject]
        private TeamEditingService _teamEditing;
        [Inject]
        private TutorialService _tutorial;
        [Inject]
        private QuestsService _quests;
        [Inject]
        private AllianceService _alliance;

        /// <summary>
        /// Battle target stored by SetPendingLevel. The level id feeds the stage lookup and the PvE
        /// and quest loading dialogs, the fortress id goes to titan loading, and the fortress level
        /// goes to the quest claim check and quest loading.
        /// </summary>
        private LevelId _levelIdToStart;
        private string _fortressToAttack;
        private int _fortressLevelToAttack;

        /// <summary>
        /// The edit type picks the branch taken in OnShow, CheckIfCanStartLevel and OnHideInternal.
        /// The selected id is used as an index into Player.Roster.Teams.
        /// </summary>
        private TeamEditType _teamEditType;
        private int _teamSelectedId;

        /// <summary>
        /// Set from outside. Only OnPause consumes it: it clears the flag and refreshes the view
        /// data once. OnShow also resets it, so a request made before showing is dropped.
        /// </summary>
        private bool _refreshViewOnResume;
        public bool RefreshViewOnResume
        {
            get { return _refreshViewOnResume; }
            set { _refreshViewOnResume = value; }
        }

        /// <summary>
        /// The setter is private, so only SetPendingLevel changes the mode.
        /// </summary>
        public TeamEditType TeamEditPreparationType
        {
            get
            {
                return _teamEditType;
            }
            private set
            {
                _teamEditType = value;
            }
        }

        /// <summary>
        /// Changed by SetPendingLevel and EditTeam. Read when starting battles and when tutorial
        /// steps inspect the selected team.
        /// </summary>
        public int TeamSelectedId
        {
            get
            {
                return _teamSelectedId;
            }
            private set
            {
                _teamSelectedId = value;
            }
        }

        /// <summary>
        /// Read through the team-editing service on every access instead of being cached here.
        /// </summary>
        public PlayerData Player
        {
            get
            {
                return _teamEditing.Player;
            }
        }

        public GameService Game
        {
            get
            {
                return _gameService;
            }
        }

        /// <summary>
        /// True only for the Onboarding and Troops tutorial types. Any other type, BattleItems
        /// included, gives false.
        /// </summary>
        public bool IsInBasicTutorial
        {
            get
            {
                return Player.Tutorial.CurrentTutorialType == TutorialType.Onboarding || Player.Tutorial.CurrentTutorialType == TutorialType.Troops;
            }
        }

        /// <summary>
        /// Uses the same null test that ShowTutorialStep uses to decide whether there is a step to
        /// show.
        /// </summary>
        public bool HasTutorialTooltip
        {
            get
            {
                return !(_tutorial.CurrentTooltipId == null);
            }
        }

        //=========================================================================
        // Properties of the MonoBehaviour class
        //=========================================================================

        #region MonoBehaviour properties

        public override string SceneId
        {
            get
            {
                return "TeamEditing";
            }
        }

        public override GameObject ViewGameObject
        {
            get
            {
                return _sceneView.gameObject;
            }
        }

        /// <summary>
        /// Reported to the base Scene as cacheable. Each visit's state is therefore supplied
        /// through SetPendingLevel and OnShow rather than at construction.
        /// </summary>
        public override bool AllowCaching
        {
            get
            {
                return true;
            }
        }

        #endregion

        //=========================================================================
        // Public methods
        //=========================================================================

        #region Public methods

        /// <summary>
        /// Needs to be called before loading this screen.
        /// </summary>
        public void SetPendingLevel(TeamEditType teamEditType, LevelId levelIdToStart, string fortressDefinitionId, int fortressLevelToAttack, int teamSelected = -1)
        {
            // The view must be loaded here because IsLoadingBattle is written on it at the end of
            // this method.
            EnsureLoaded(ref _sceneView);

            _levelIdToStart = levelIdToStart;
            _fortressToAttack = fortressDefinitionId;
            _fortressLevelToAttack = fortressLevelToAttack;

            TeamEditPreparationType = teamEditType;

            // A negative argument, including the default -1, falls back to the profile's last used
            // team. For example, omitting the argument with LastTeamIdUsed 2 selects team 2.
            if (teamSelected < 0)
            {
                TeamSelectedId = Player.Profile.LastTeamIdUsed;
            }
            else
            {
                TeamSelectedId = teamSelected;
            }

            // Clears the loading flag that OnHideInternal sets while it preloads battle assets.
            _sceneView.IsLoadingBattle = false;
        }

        public override void OnShow()
        {
            // Reset so that titan mode, which has no case below, leaves the stage definition null.
            // StartBattle and StartQuestBattle read its EnergyCost, so they depend on PvE or quest
            // mode having filled it.
            _stageDefinition = null;
            switch (TeamEditPreparationType)
            {
                case TeamEditType.PveBattlePreparation:
                    _stageDefinition = _gameService.Logic.Map.GetLevelDefinition(_levelIdToStart);
                    break;
                // Quest mode uses the level embedded in the quest definition found under the same
                // level id.
                case TeamEditType.QuestBattlePreparation:
                    _stageDefinition = _gameService.Logic.Quests.GetQuestDefinition(_levelIdToStart).Level;
                    break;
            }

            _sceneView.InitView(this, _stageDefinition);
            _refreshViewOnResume = false;


            // ShowTutorialIfNeeded only initialises the quest tooltip. ShowTutorialStep then shows
            // whichever step that selected.
            if (ShowTutorialIfNeeded())
            {
                ShowTutorialStep();
            }

            // OnHide removes this handler under the same condition. Both calls depend on
            // TeamEditPreparationType staying the same between show and hide.
            if (this.TeamEditPreparationType == TeamEditType.QuestBattlePreparation)
            {
                this._teamEditing.TeamsChanged += this.OnTeamChanged;
            }

            this._sceneView.gameObject.SetActive(true);
        }

        public override void OnPause()
        {
            // The view is told about the pause first. The data refresh happens only if someone set
            // RefreshViewOnResume, and the flag is cleared before refreshing so the refresh runs
            // just once per request.
            _sceneView.OnPause(_stageDefinition);
            if (!_refreshViewOnResume)
            {
                return;
            }

            _refreshViewOnResume = false;
            _sceneView.RefreshData();
        }

        public override void OnHide()
        {
            if (this.TeamEditPreparationType == TeamEditType.QuestBattlePreparation)
            {
                this._teamEditing.TeamsChanged -= this.OnTeamChanged;
            }

            this._sceneView.gameObject.SetActive(false);
        }

        /// <summary>
        /// The back button closes the innermost panel first: the abilities view, then item
        /// selection, and otherwise the team editing view itself. It always returns true.
        /// </summary>
        public override bool OnBackButtonFunctionality()
        {
            if (_sceneView.IsAbilitiesViewVisible)
            {
                _sceneView.HideAbilitiesView();
            }
            else if (_sceneView.IsItemSelectionVisible)
            {
                _sceneView.HideItemSelectionMenu();
            }
            else
            {
                _sceneView.HideTeamEditing();
            }

            return true;
        }

        public void EditTeam(int id)
        {
            // Only records the index. No view refresh happens here.
            TeamSelectedId = id;
        }

        private void OnTeamChanged()
        {
            // The view is asked to refresh only when the quests service reports that the quest for
            // the stored fortress level can be claimed.
            if (_quests.CanClaimQuest(this._fortressLevelToAttack))
            {
                this._sceneView.RefreshViewIfWeNeedTo();
            }
        }

        public void CheckIfCanStartLevel()
        {
            // Presses are ignored until the scene has fully loaded.
            if (Status != LoadingStatus.FullyLoaded)
            {
                return; // you can't skip this screen
            }

            // Starting with a selected team that has no members only shows a dialog.
            if (Player.Roster.Teams[TeamSelectedId].IsTeamEmpty())
            {
                Dialogs.ShowSimpleDialog("EmptyTeamSelected", LocalizeService.Get("teamedit.emptyteam.startbattle.title"), LocalizeService.Get("teamedit.emptyteam.startbattle.message"), DialogType.Normal);
                return;
            }

            // The titan path does not read _stageDefinition. The PvE and quest paths need the
            // definition that OnShow looked up.
            switch (TeamEditPreparationType)
            {
                case TeamEditType.PveBattlePreparation:
                    StartBattle(null);
                    break;
                case TeamEditType.TitanBattlePreparation:
                    StartTitanBattle();
                    break;
                case TeamEditType.QuestBattlePreparation:
                    StartQuestBattle();
                    break;
            }
        }

        /// <summary>
        /// Coroutine run before the loading dialog appears. For PvE and quest it flags the view as
        /// loading, waits for battle assets to preload and then for Unity to unload unused assets,
        /// runs the callback and clears the flag. For any other mode it runs the callback at once
        /// and exits without touching the flag.
        /// </summary>
        private IEnumerator OnHideInternal(Action callback)
        {
            switch (TeamEditPreparationType)
            {
                case TeamEditType.PveBattlePreparation:
                case TeamEditType.QuestBattlePreparation:
                    {
                        _sceneView.IsLoadingBattle = true;
                        yield return PreloadBattleAssets();

                        // Free memory from unused assets
                        yield return Resources.UnloadUnusedAssets();
                        break;
                    }
                default:
                    {
                        SafeAction.Invoke(callback);

                        yield break;
                    }
            }

            // The callback runs while IsLoadingBattle is still true, so the loading dialog opens
            // before the flag is cleared.
            SafeAction.Invoke(callback);

            _sceneView.IsLoadingBattle = false;
            yield break;
        }

        /// <summary>
        /// The optional callback runs right after the battle loading dialog is shown. BeginLevel
        /// uses it to complete the tutorial step. It is not invoked when the energy check stops the
        /// start.
        /// </summary>
        private void StartBattle(Action callback = null)
        {
            // The battle is blocked when cost exceeds current energy and the tutorial's FreeBattle
            // modifier is off. For example, cost 6 with 4 energy blocks it, while cost 6 with 6
            // energy passes.
            int energyCost = _stageDefinition.EnergyCost;
            // out of energy
            if (energyCost > Player.Energy.GetCurrentEnergy() && !Player.Tutorial.IsGameLogicModifierActive(GameLogicModifier.FreeBattle))
            {
                // With no active PvE refill item, the button leads to the shop resources tab;
                // otherwise it opens that refill. Both buttons hide the current popup and open the
                // next screen from its hide callback.
                RefillShopItem pveEnergyRefill = Player.Shop.GetActiveRefillShopItem(RefillType.PveEnergy);

                DialogButton link;
                if (pveEnergyRefill == null)
                {
                    link = new DialogButton("button.buyrefill", delegate
                    {
                        Dialogs.HideCurrentPopup(delegate
                        {
                            Dialogs.ShowTab(TabType.ShopResources);
                        });
                    }, DialogLink.ButtonStyle.Green, false);
                }
                else
                {
                    link = new DialogButton("button.userefill", delegate
                    {
                        Dialogs.HideCurrentPopup(delegate
                        {
                            Dialogs.ShowRefill(pveEnergyRefill);
                        });
                    }, DialogLink.ButtonStyle.Normal, false);
                }
                Dialogs.ShowOutOfEnergyDialog("OutOfEnergyPVE", link);
                return;
            }

            // Wrapped in a delegate so the same start can be handed to the expand dialog as its
            // fight-anyway action or run directly.
            Action startBattleRoutine = delegate
            {
                StartCoroutine(OnHideInternal(delegate
                {
                    Dialogs.ShowBattleLoading(_levelIdToStart, TeamSelectedId);
                    SafeAction.Invoke(callback);
                }));
            };

            // Warn if you don't have enough expand space
            if (!Player.Roster.HasEnoughSpaceForHeroes && !Dialogs.IsExpandHeroesDialogStillBeingShown)
            {
                // When the roster lacks hero space and no expand dialog is already up, the start
                // only happens if the player picks fight anyway. Otherwise it starts immediately.
                Dialogs.ShowFortressExpandDialog("herocap.notenough.fightanyway", startBattleRoutine, "herocap.notenough.expand");
            }
            else
            {
                SafeAction.Invoke(startBattleRoutine);
            }
        }

        /// <summary>
        /// Titan fights skip OnHideInternal's preloading and open the titan loading dialog directly
        /// once the checks pass.
        /// </summary>
        private void StartTitanBattle()
        {
            // Cannot Enter Titan Battle if the Alliance feature is inactive
            if (!_alliance.IsAllianceFeatureActive)
            {
                // All popups are closed first, and the generic error appears as the close
                // callback.
                Dialogs.CloseAllPopups(null, false, ShowGenericError);
                return;
            }

            // Checks if we have enough Alliance Energy. Offer a refill otherwise.
            if (Player.Alliance.GetCurrentEnergy() < 1)
            {
                // At least one alliance energy is required. Without an active refill item, the
                // dialog offers only an OK button.
                RefillShopItem allianceEnergyRefill = Player.Shop.GetActiveRefillShopItem(RefillType.AllianceEnergy);
                DialogButton link;
                if (allianceEnergyRefill == null)
                {
                    link = new DialogButton("button.ok");
                }
                else
                {
                    link = new DialogButton("button.userefill", delegate
                    {
                        Dialogs.HideCurrentPopup(delegate
                        {
                            Dialogs.ShowRefill(allianceEnergyRefill);
                        });
                    }, DialogLink.ButtonStyle.Normal, false);
                }
                Dialogs.ShowOutOfAllianceEnergyDialog("OutOfEnergyAlliance", link);
                return;
            }

            TitanDefinition titanDefinition = _alliance.CurrentTitan;

            // A missing current titan logs an error and shows the generic error dialog instead of
            // loading.
            if (titanDefinition == null)
            {
                Debug.LogError("Trying to start battle with null titan");
                Dialogs.ShowSimpleDialogWithArgs("common.error.generic");
                return;
            }

            Action startTitanBattle = delegate
            {
                Dialogs.ShowTitanBattleLoading(_fortressToAttack, TeamSelectedId);
            };

            // Time left before the titan escapes, measured against MobileLegendTime.Now and
            // compared below with the battle's seconds limit.
            long timeUntilFleeing = titanDefinition.EscapeTime - MobileLegendTime.Now;

            // With less than 5 left, the battle button is hidden and nothing starts. Below the
            // battle limit, a yes/no warning appears and yes starts the fight; otherwise the fight
            // starts at once. With a limit of 180, 100 left gives the warning and 3 left hides the
            // button.
            if (timeUntilFleeing < 5)
            {
                _sceneView.BattleButton.Show(false);
            }
            else if (timeUntilFleeing < Game.Logic.Battle.TitanBattleSecondsLimit)
            {
                Dialogs.ShowSimpleDialog("TitanEscapeWarning", LocalizeService.Get("titan.escapewarning.title"), LocalizeService.Get("titan.escapewarning.message"), DialogType.DecisionNeeded, new DialogButton("common.no"), new DialogButton("common.yes", startTitanBattle, DialogLink.ButtonStyle.Normal, false));
            }
            else
            {
                SafeAction.Invoke(startTitanBattle);
            }
        }

        /// <summary>
        /// Follows StartBattle, but there is no FreeBattle bypass and no extra callback, and the
        /// quest loading dialog also receives the fortress level.
        /// </summary>
        private void StartQuestBattle()
        {
            int energyCost = _stageDefinition.EnergyCost;
            // out of energy
            if (energyCost > Player.Energy.GetCurrentEnergy())
            {
                RefillShopItem pveEnergyRefill = Player.Shop.GetActiveRefillShopItem(RefillType.PveEnergy);

                DialogButton link;
                if (pveEnergyRefill == null)
                {
                    link = new DialogButton("button.buyrefill", delegate
                    {
                        Dialogs.HideCurrentPopup(delegate
                        {
                            Dialogs.ShowTab(TabType.ShopResources);
                        });
                    }, DialogLink.ButtonStyle.Green, false);
                }
                else
                {
                    link = new DialogButton("button.userefill", delegate
                    {
                        Dialogs.HideCurrentPopup(delegate
                        {
                            Dialogs.ShowRefill(pveEnergyRefill);
                        });
                    }, DialogLink.ButtonStyle.Normal, false);
                }
                Dialogs.ShowOutOfEnergyDialog("OutOfEnergyQuest", link);
                return;
            }

            // Wrapped so the expand dialog can run it as its fight-anyway action.
            Action startBattleRoutine = delegate
            {
                StartCoroutine(OnHideInternal(delegate
                {
                    Dialogs.ShowQuestBattleLoading(_levelIdToStart, _fortressLevelToAttack, TeamSelectedId);
                }));
            };

            // Warn if you don't have enough expand space
            if (!Player.Roster.HasEnoughSpaceForHeroes && !Dialogs.IsExpandHeroesDialogStillBeingShown)
            {
                Dialogs.ShowFortressExpandDialog("herocap.notenough.fightanyway", startBattleRoutine, "herocap.notenough.expand");
            }
            else
            {
                SafeAction.Invoke(startBattleRoutine);
            }
        }

        /// <summary>
        /// Applies the new composition on the client before the server answers. On Ok it notifies
        /// the service, shows a progress indicator and runs the callback;
        /// HideSendingChangesProgressIndicator is the matching call that hides the indicator.
        /// NotEnoughTeamCost and EmptyDefense show dialogs without running the callback, and any
        /// other result does nothing.
        /// </summary>
        public void TemporarySwap(List<Team> ids, int teamSelectedId, Action callback)
        {
            // Applies the changes clientside, before the server responds
            OperationResult result = Player.Roster.ChangeTeamComposition(ids, teamSelectedId);
            switch (result)
            {
                case OperationResult.Ok:
                    _teamEditing.NotifyTeamsChanged(ids, teamSelectedId);
                    Dialogs.ShowProgressIndicator();
                    SafeAction.Invoke(callback);
                    break;
                case OperationResult.NotEnoughTeamCost:
                    Dialogs.ShowSimpleDialog("NotEnoughTeamCost", LocalizeService.Get("teamedit.insufficientteamcost.title"), new LocalizeService("teamedit.insufficientteamcost.message"), DialogType.Normal);
                    break;
                case OperationResult.EmptyDefense:
                    Dialogs.ShowSimpleDialog("EmptyTeamSelected", LocalizeService.Get("teamedit.emptyteam.defense.title"), LocalizeService.Get("teamedit.emptyteam.defense.message2"), DialogType.Normal);
                    break;
            }
        }

        public void ClosePopup()
        {
            Dialogs.HideCurrentPopup(null);
        }

        public void HideSendingChangesProgressIndicator(string messageToShowLater)
        {
            // The message is passed on so it is shown after the indicator is hidden.
            Dialogs.HideProgressIndicator(messageToShowLater);
        }

        public void ShowHelpForgesAreBusy()
        {
            Dialogs.ShowToast(new LocalizeService("teamedit.allforgesbusy"), 0, false);
        }

        public void ShowItemDetail(BattleItem detailItem)
        {
            Dialogs.ShowBattleItemDetail(detailItem, true);
        }

        [CanBeNull]
        public HeroEntry GetScoutHero()
        {
            // Picks the highest-level non-captain hero matching the "forge" filter, or null when
            // none remain. The list is sorted ascending by level and the last entry is taken:
            // levels 3, 7 and 5 return the level-7 hero. Equal levels give no defined order
            // between them.
            List<HeroEntry> heroes = this._teamEditing.Player.Heroes.GetHeroesMatchingFilter("forge", false);
            List<HeroEntry> filteredList = heroes.Where(a => !a.IsCaptain).ToList();
            if (filteredList.Count == 0)
            {
                return null;
            }
            filteredList.Sort(delegate (HeroEntry a, HeroEntry b)
            {
                return a.Level.CompareTo(b.Level);
            });
            return filteredList.Last();
        }

        public void ShowEditHeroConfirmation(string editMode, params DialogButton[] links)
        {
            Dialogs.ShowConfirmation(editMode, links);
        }

        /// <summary>
        /// Discard hides the dialog and then calls ClosePopup, which hides the next popup too. Save
        /// hides the dialog and closes the next popup only after the view finishes saving.
        /// </summary>
        public void ShowSaveChanges()
        {
            Dialogs.ShowSimpleDialog("TeamEditSaveChanges", LocalizeService.Get("teamedit.savechanges.title"), LocalizeService.Get("teamedit.savechanges.message"), DialogType.Normal, new DialogButton("common.discard", delegate
            {
                Dialogs.HideCurrentPopup(null);
                ClosePopup();
            }, DialogLink.ButtonStyle.Red, false), new DialogButton("common.save", delegate
            {
                Dialogs.HideCurrentPopup(null);
                _sceneView.SaveChanges(ClosePopup);
            }, DialogLink.ButtonStyle.Normal, false));
        }

        /// <summary>
        /// Both menu buttons save pending team changes first. Only after the save completes do they
        /// hide the menu and open level-up or upgrade for the hero.
        /// </summary>
        public void ShowSkillUpgrades(string heroId)
        {
            DialogButton[] links = new DialogButton[]
            {
                new DialogButton("hero.levelup", delegate
                {
                    _sceneView.SaveChanges(delegate
                    {
                        Dialogs.HideCurrentPopup(null);
                        Dialogs.ShowHeroLevelUp(heroId);
                    });
                }, DialogLink.ButtonStyle.Normal, false),
                new DialogButton("hero.upgrade", delegate
                {
                    _sceneView.SaveChanges(delegate
                    {
                        Dialogs.HideCurrentPopup(null);
                        Dialogs.ShowHeroUpgrade(heroId);
                    });
                }, DialogLink.ButtonStyle.Normal, false)
            };
            Dialogs.ShowHeroContextMenu(Player.Roster.GetDefinition(heroId), true, heroId, links);
        }

        public void ShowMessage(LocalizeService message)
        {
            Dialogs.ShowToast(message, 0, false);
        }

        public void ShowTroopInformation(TroopStat troopUsed, RectTransform anchor)
        {
            HoverMessageBox.ShowTroopInformation(troopUsed, anchor, Dialogs);
        }

        public void ShowTutorialStep()
        {
            // With no tooltip pending, the tutorial overlay is removed and nothing else is shown.
            if (_tutorial.CurrentTooltipId == null)
            {
                Dialogs.HideTutorialOverlay();
                return;
            }

            string stepType = _tutorial.CurrentTooltipId.Id;

            switch (stepType)
            {
                case "tap_item_slot_to_edit":
                    _sceneView.ShowCloseButton();
                    // The message box highlights both the item slot and the item selection button.
                    Dialogs.ShowTutorialMessageBox(FinishTutorialStep, ArrowPosition.Up, LocalizeService.Get(TutorialKeys.Get("battleitems.tap_item_slot_to_edit")), TextAnchor.UpperCenter, false, MessageBoxAnchors.Default, new RectTransform[] { _sceneView.ItemSlot, _sceneView.ItemSelectionButton });
                    break;

                case "select_battle_item":
                    // The close button is disabled, and the highlight of the first item cell is
                    // deferred through DelayedCall so the item list can appear first.
                    _sceneView.DisableCloseButton();
                    DelayedCall.Run(this, SelectItem);
                    break;

                case "close_battle_items_view":
                    Dialogs.ShowTutorialMessageBox(_sceneView.DetailItemCloseToggle, FinishTutorialStep, ArrowPosition.Down, null, TextAnchor.MiddleCenter, true, false);
                    break;

                case "start_level_with_battle_item":
                    _sceneView.BattleButton.SetTextArgs(new object[] { "teamedit.fight" });
                    // Unlike other steps, completion here also hides the whole tutorial overlay.
                    Dialogs.ShowTutorialMessageBox(_sceneView.StartBattleButton, CompleteStepAndHideOverlay, ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, false);
                    break;

                case "select_team_member":
                    _sceneView.BattleButton.SetTextArgs(new object[] { "teamedit.fight" });
                    // GetTrooperCell chooses which team cell to point at; see its ordering rules.
                    Dialogs.ShowTutorialMessageBox(GetTrooperCell(), FinishTutorialStep, ArrowPosition.Up, LocalizeService.Get(TutorialKeys.Get(stepType)), TextAnchor.MiddleCenter, true, false);
                    break;

                case "swap_team_member":
                    _sceneView.DisableTrooperCellSelector();
                    // The 0.2-second delay gives the view time before the archer cell is
                    // highlighted. That step's completion saves team changes first.
                    DelayedCall.Run(this, 0.2f, SwapCharacterAxis);
                    break;

                case "team_edit_done":
                    // If the abilities view is already closed, the step completes immediately.
                    // Otherwise the close button is highlighted.
                    if (!_sceneView.IsAbilitiesViewVisible)
                    {
                        FinishTutorialStep();
                    }
                    else
                    {
                        Dialogs.ShowTutorialMessageBox(_sceneView.CloseSelectionButton, FinishTutorialStep, ArrowPosition.Down, null, TextAnchor.MiddleCenter, true, false);
                    }
                    break;

                case "team_ready":
                    {
                        // When this level is already unlocked, all popups are closed and the
                        // tutorial jumps straight to open_roster instead of pointing at the fight
                        // button.
                        LevelId level_1_4 = new LevelId("province_1", 2);
                        if (Player.Progress.IsLevelUnlocked(level_1_4))
                        {
                            // Skip to open roster
                            Dialogs.CloseAllPopups(null, false, null);
                            DoNextTutorialStep("open_roster");
                        }
                        else
                        {
                            _sceneView.BattleButton.SetTextArgs(new object[] { "teamedit.fight" });
                            Dialogs.ShowTutorialMessageBox(_sceneView.StartBattleButton, FinishTutorialStep, ArrowPosition.Up, LocalizeService.Get(TutorialKeys.Get(stepType)), TextAnchor.MiddleCenter, true, false);
                        }
                        break;
                    }

                case "troops_select_hero":
                    // A team that already has a member skips ahead to troops_select_troop. An
                    // empty team gets its first cell highlighted.
                    if (!Player.Roster.Teams[TeamSelectedId].IsTeamEmpty())
                    {
                        Dialogs.HideTutorialMessageBox();
                        _tutorial.GoToStep("troops_select_troop");
                    }
                    else
                    {
                        Dialogs.ShowTutorialMessageBox(_sceneView.GetTrooperCell(0, false, true), FinishTutorialStep, ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, false);
                    }
                    break;

                case "troops_equip_hero":
                    DelayedCall.Run(this, 0.2f, SelectTroop);
                    break;

                case "troops_close_hero_selection":
                    // Completion goes through FinishTutorialStepDelayed, so the step ends 0.2
                    // seconds after the tap.
                    Dialogs.ShowTutorialMessageBox(_sceneView.CloseSelectionButton, FinishTutorialStepDelayed, ArrowPosition.Down, null, TextAnchor.MiddleCenter, true, false);
                    break;

                case "troops_select_troop":
                    {
                        // Index of the first occupied slot. It stays 0 when every slot is empty.
                        int teamIndex = 0;
                        for (int i = 0; i < Player.Roster.Teams[TeamSelectedId].TeamMembers.Count; i++)
                        {
                            TeamMember teamMember = Player.Roster.Teams[TeamSelectedId].TeamMembers[i];
                            if (!teamMember.IsEmpty)
                            {
                                teamIndex = i;
                                break;
                            }
                        }
                        Dialogs.ShowTutorialMessageBox(_sceneView.GetTrooperCell(teamIndex, true, false), FinishTutorialStep, ArrowPosition.Up, LocalizeService.Get(TutorialKeys.Get(stepType)), TextAnchor.LowerLeft, true, false);
                        break;
                    }

                case "troops_equip_troop":
                    _sceneView.CloseTroopSelection();
                    // Troop selection is closed before the troop cell is looked up after a
                    // 0.2-second delay.
                    DelayedCall.Run(this, 0.2f, ShowTroopInfo);
                    break;

                case "troops_show_troop_info":
                    Dialogs.ShowTutorialDialog(FinishTutorialStep, LocalizeService.Get(TutorialKeys.Get(stepType)), TextAnchor.MiddleCenter, null, TextAnchor.LowerLeft, false);
                    break;

                case "troops_close_troop_selection":
                    Dialogs.ShowTutorialMessageBox(_sceneView.CloseSelectionButton, FinishTutorialStep, ArrowPosition.Down, null, TextAnchor.MiddleCenter, true, false);
                    break;

                case "troops_start_fight":
                case "battle_1_4_team":
                case "battle_1_5_team":
                    _sceneView.BattleButton.SetTextArgs(new object[] { "teamedit.fight" });
                    // OnClick is cleared. BeginLevel, passed as the message box's completion
                    // action, starts the battle instead.
                    _sceneView.BattleButton.OnClick = null;
                    Dialogs.ShowTutorialMessageBox(_sceneView.StartBattleButton, BeginLevel, ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, false);
                    break;
            }
        }

        public string GetNominatedTroopId()
        {
            return MobileLegendGameUtilities.GetNominatedTroopId(Player, _gameService.Logic);
        }

        #endregion

        //=========================================================================
        // Private methods
        //=========================================================================

        #region Private methods

        private bool ShowTutorialIfNeeded()
        {
            // With campaign mode enabled, this tutorial never starts.
            if (GlobalConfigService.IsCampaignEnabled)
            {
                return false;
            }

            GameSettings settings = _gameService.Settings;
            // All three must hold: no tooltip already pending, the level lies in the first
            // tutorial map's province, and the BattleItems tutorial is active.
            if (_tutorial.CurrentTooltipId == null && LevelId.IsInProvince(_levelIdToStart, settings.FirstTutorialMapId) && Player.Tutorial.IsActive(TutorialType.BattleItems))
            {
                _tutorial.InitQuestTooltip();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Chooses a cell in this order: the first empty slot, then the nomad_scout hero if it is
        /// in the team, then the lowest-ranked red-element hero, then the lowest-ranked hero
        /// overall. Ranking uses AscendingSortHeroesByRarityAscensionLevelAndXp.
        /// </summary>
        private RectTransform GetTrooperCell()
        {
            Team firstHeroesInTeam = Player.Roster.Teams[TeamSelectedId];
            for (int i = 0; i < firstHeroesInTeam.TeamMembers.Count; i++)
            {
                TeamMember teamMember = firstHeroesInTeam.TeamMembers[i];
                if (teamMember.IsEmpty)
                {
                    return _sceneView.GetTrooperCell(i, false, false);
                }
            }

            List<OwnedHero> matchingHeros = GetOwnedHeroes(firstHeroesInTeam);
            if (matchingHeros.Any(a => a.Id == "nomad_scout"))
            {
                return _sceneView.GetTrooperCell("nomad_scout");
            }

            List<HeroDefinition> heroDefinitions = matchingHeros.Select(a => _gameService.Logic.Battle.Heroes[a.Id]).ToList();
            List<string> redHeroIds = heroDefinitions.Where(a => a.Element == ElementType.Red).Select(a => a.Id).ToList();
            if (redHeroIds.Count > 0)
            {
                List<OwnedHero> redHeroes = matchingHeros.Where(a => redHeroIds.Contains(a.Id)).ToList();
                // After an ascending sort, index 0 is the weakest red hero by rarity, ascension,
                // level and xp.
                redHeroes.Sort(AscendingSortHeroesByRarityAscensionLevelAndXp);
                return _sceneView.GetTrooperCell(redHeroes[0].Id);
            }

            matchingHeros.Sort(AscendingSortHeroesByRarityAscensionLevelAndXp);
            return _sceneView.GetTrooperCell(matchingHeros[0].Id);
        }

        /// <summary>
        /// Compares by rarity, then ascension level, then level, then xp, all ascending. Two heroes
        /// of equal rarity and ascension at levels 10 and 12 sort the level-10 hero first.
        /// </summary>
        private int AscendingSortHeroesByRarityAscensionLevelAndXp(OwnedHero a, OwnedHero b)
        {
            HeroDefinition aDefinition = _gameService.Logic.Battle.Heroes[a.Id];
            HeroDefinition bDefinition = _gameService.Logic.Battle.Heroes[b.Id];
            if (aDefinition.Rarity != bDefinition.Rarity)
            {
                return aDefinition.Rarity.CompareTo(bDefinition.Rarity);
            }
            if (a.AscensionLevel != b.AscensionLevel)
            {
                return a.AscensionLevel.CompareTo(b.AscensionLevel);
            }
            if (a.Level != b.Level)
            {
                return a.Level.CompareTo(b.Level);
            }
            return a.Xp.CompareTo(b.Xp);
        }

        /// <summary>
        /// Resolves each occupied slot through Roster.GetDefinition in slot order and skips empty
        /// slots.
        /// </summary>
        private List<OwnedHero> GetOwnedHeroes(Team team)
        {
            List<OwnedHero> owned = new List<OwnedHero>();
            foreach (TeamMember teamMember in team.TeamMembers)
            {
                if (!teamMember.IsEmpty)
                {
                    owned.Add(Player.Roster.GetDefinition(teamMember.OwnedHeroId));
                }
            }

            return owned;
        }

        private void FinishTutorialStep()
        {
            // The message box is hidden before the step completes, so the next step's box does not
            // stack on the old one.
            Dialogs.HideTutorialMessageBox();
            _tutorial.CompleteCurrentStep(false);
        }

        /// <summary>
        /// Jumps to a named step instead of completing the current one.
        /// </summary>
        private void DoNextTutorialStep(string step)
        {
            Dialogs.HideTutorialMessageBox();
            _tutorial.GoToStep(step);
        }

        private void ShowGenericError()
        {
            Dialogs.ShowSimpleDialogWithArgs("common.error.generic");
        }

        private void SelectItem()
        {
            Dialogs.ShowTutorialMessageBox(_sceneView.FirstItemCell, FinishTutorialStep, ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, false);
        }

        /// <summary>
        /// The step completes first and the overlay is hidden after.
        /// </summary>
        private void CompleteStepAndHideOverlay()
        {
            _tutorial.CompleteCurrentStep(false);
            Dialogs.HideTutorialOverlay();
        }

        private void SwapCharacterAxis()
        {
            // Completion saves team changes before finishing the step.
            Dialogs.ShowTutorialMessageBox(_sceneView.GetHeroCell("nomad_female_archer", 1, 1), SaveAndFinishTutorialStep, ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, false);
        }

        private void SelectTroop()
        {
            // Highlights the cell of the hero that MobileLegendGameUtilities reports for the
            // current stage.
            Dialogs.ShowTutorialMessageBox(_sceneView.GetHeroCell(MobileLegendGameUtilities.GetHeroOfStage(Player, _gameService.Logic).Key), FinishTutorialStep, ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, false);
        }

        private void FinishTutorialStepDelayed()
        {
            // Runs FinishTutorialStep 0.2 seconds later rather than immediately.
            DelayedCall.Run(this, 0.2f, FinishTutorialStep);
        }

        private void ShowTroopInfo()
        {
            RectTransform troopCell = _sceneView.GetTroopCell(GetNominatedTroopId());
            // With no matching troop cell, the step is finished anyway so the tutorial keeps
            // moving.
            if (troopCell == null)
            {
                FinishTutorialStep();
                return;
            }
            Dialogs.ShowTutorialMessageBox(troopCell, FinishTutorialStep, ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, false);
        }

        private void BeginLevel()
        {
            Dialogs.HideTutorialMessageBox();
            // CompleteStepAndHideOverlay runs only after StartBattle reaches the loading dialog.
            // If the energy check stops the battle, the step stays open.
            StartBattle(CompleteStepAndHideOverlay);
        }

        private void SaveAndFinishTutorialStep()
        {
            // The tutorial advances only once the view reports the save complete.
            _sceneView.SaveChanges(FinishTutorialStep);
        }

        #endregion
    }
}
