/*
 * Runs the base-building screen: it routes slot actions (build, upgrade, convert, unconvert,
 * relocate, claim, skip) to _playerData, and it opens the matching confirmation and failure
 * dialogs through WW. GMA opens the screen: it subscribes to _playerData and _shopManager events,
 * sets up _gui, clears any relocation, queues offer, like and tutorial popups, and hands
 * DispatchQueuedActions to MXF.I. QMA removes the same subscriptions in the same set, so the two
 * must be edited together. Two pieces of state are shared across methods: _relocateSourceSlotId,
 * which is set by PBF and cleared by BBF, and _queuedActions, which holds popups until Status is
 * LTA.KA. OMA maps the current tutorial step id to a highlight on a fixed slot or button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Base;
using GameLogic.Shop;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Serialization;

namespace A
{
    /// <summary>
    /// Derives from XTA and implements ZWF. The public methods below are the entry points for slot
    /// actions, and most of them either forward to _playerData or MVF or build a WW dialog.
    /// </summary>
    public sealed class WNA : XTA, ZWF
    {
        /// <summary>
        /// FormerlySerializedAs keeps values that Unity serialized under the old field name "IG",
        /// so renaming the field does not lose the scene reference.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("IG")]
        private KPA _gui;

        [SXF]
        private ALA _playerData;

        [SXF]
        private OWA _dataInterface;

        [SXF]
        private CTF _tutorialManager;

        [SXF]
        private SRA _shopManager;

        [SXF]
        private POF _idleManager;

        private bool _hintShown;

        /// <summary>
        /// Holds the slot whose building is being moved. A null or empty value means no relocation
        /// is in progress, because EBF tests it with IsNullOrEmpty. It starts as null, PBF sets it,
        /// and BBF resets it to string.Empty.
        /// </summary>
        private string _relocateSourceSlotId;

        /// <summary>
        /// First-in, first-out list of popups waiting until the screen is the active one (Status ==
        /// LTA.KA). It is filled by QueueAction and the TryQueue methods, and DispatchQueuedActions
        /// drains it.
        /// </summary>
        private readonly Queue<Action> _queuedActions = new Queue<Action>();

        #region Properties

        /// <summary>
        /// Enumerates the client-side data of every slot. The refresh loops in OnSlotsConverted and
        /// OnSlotsChanged and the search in AMF all walk this sequence.
        /// </summary>
        public IEnumerable<BaseConfigurationData.BuildingSlotClientData> BVF
        {
            get { return _dataInterface.ZA.Z.Values; }
        }

        public RZF MVF
        {
            get { return _playerData.RXF.VA; }
        }

        public ONF KBF
        {
            get { return _playerData.RXF.GF; }
        }

        /// <summary>
        /// True when _playerData's PA reports, through IA, the Onboarding tutorial type.
        /// </summary>
        public bool ABF
        {
            get { return _playerData.RXF.PA.IA(TutorialType.Onboarding); }
        }

        /// <summary>
        /// True while any tutorial type other than None is current. JMF uses it to withhold the
        /// relocate button during tutorials.
        /// </summary>
        public bool FBF
        {
            get { return _playerData.RXF.PA.CurrentTutorialType != TutorialType.None; }
        }

        public ALA IBF
        {
            get { return _playerData; }
        }

        public VPF JBF
        {
            get { return _dataInterface.PA.Base; }
        }

        /// <summary>
        /// True between a PBF call that passes its guards and the next BBF call.
        /// </summary>
        public bool EBF
        {
            get { return !string.IsNullOrEmpty(_relocateSourceSlotId); }
        }

        public override string LA
        {
            get { return "Base"; }
        }

        public override UnityEngine.GameObject XMA
        {
            get { return _gui.gameObject; }
        }

        public override bool LMA
        {
            get { return true; }
        }

        /// <summary>
        /// The value flips to false while a relocation is in progress and returns to true once BBF
        /// clears the source slot.
        /// </summary>
        public override bool PMA
        {
            get { return !EBF; }
        }

        public override bool ZMA
        {
            get { return WW.VHF; }
        }

        #endregion

        /// <summary>
        /// The ML subscription is made once here, not in GMA, and QMA does not remove it.
        /// OnBuildingStarted therefore also runs while the screen is closed, which is why that
        /// handler checks Status before touching _gui.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _playerData.ML += OnBuildingStarted;
        }

        #region Unity & MenuBase methods

        /// <summary>
        /// The subscriptions made here must match the unsubscriptions in QMA one for one. If a
        /// handler is added here without its removal there, the handler is registered again on
        /// every reopen and runs several times per event.
        /// </summary>
        public override void GMA()
        {
            NHF(ref _gui);
            _playerData.KQ += OnSlotsChanged;
            _playerData.AQ += OnBuildingUpdated;
            _playerData.BL += OnSlotsConverted;
            _playerData.RQ += _gui.PF;
            _playerData.SL += _gui.GI;
            _playerData.YQ += OnMessageReceived;
            _shopManager.GA += OnShopChanged;
            _gui.ZA(this, WW, _playerData);
            _gui.gameObject.SetActive(true);
            _gui.NA = true;
            // Passing false resets any relocation left over from a previous visit before the
            // popups are queued.
            BBF(false);
            TryShowBaseHint(false);
            // The order matters. The limited-offer and pending-offer checks may enqueue first, and
            // TryQueueFacebookLikePopup adds nothing once the queue is non-empty. For example, if
            // a limited offer was queued, the like popup is not considered on this open.
            TryQueueLimitedOfferPopup();
            TryQueuePendingOfferPopup();
            TryQueueFacebookLikePopup();
            GKI();
            // Queued popups are not run directly here. DispatchQueuedActions is handed to MXF.I
            // and drains the queue only while Status is LTA.KA.
            MXF.I(this, new Action(DispatchQueuedActions));
        }

        /// <summary>
        /// Reverses every subscription made in GMA except the ML subscription from Awake.
        /// </summary>
        public override void QMA()
        {
            _gui.gameObject.SetActive(false);
            _playerData.KQ -= OnSlotsChanged;
            _playerData.AQ -= OnBuildingUpdated;
            _playerData.BL -= OnSlotsConverted;
            _playerData.RQ -= _gui.PF;
            _playerData.SL -= _gui.GI;
            _playerData.YQ -= OnMessageReceived;
            _shopManager.GA -= OnShopChanged;
            _gui.WF();
            _gui.VF();
        }

        /// <summary>
        /// Sets _gui.NA to false when another menu covers this one. YMA sets it back to true.
        /// </summary>
        public override void BMA(bool willBeHidden)
        {
            base.BMA(willBeHidden);
            _gui.NA = false;
        }

        /// <summary>
        /// Calls DispatchQueuedActions again on resume, so that actions queued while another menu
        /// was on top (Status not LTA.KA) get their chance to run.
        /// </summary>
        public override void YMA()
        {
            base.YMA();
            _gui.NA = true;
            _gui.II();
            MXF.I(this, new Action(DispatchQueuedActions));
        }

        /// <summary>
        /// While a relocation is in progress, the back action cancels it and returns true instead
        /// of leaving the screen.
        /// </summary>
        public override bool DMA()
        {
            if (EBF)
            {
                BBF(true);
                return true;
            }
            return base.DMA();
        }
        
        #endregion
        
        #region Registered Callbacks

        /// <summary>
        /// Updates _gui only when Status is LTA.KA or LTA.Z. The popup checks below run regardless
        /// of Status and go through QueueAction, so they run at once or wait in the queue.
        /// </summary>
        private void OnBuildingStarted(BuildingUpgradeFinishedEvent buildingEvent)
        {
            if (Status == LTA.KA || Status == LTA.Z)
            {
                _gui.OF(buildingEvent);
            }

            // The checks match on exact levels. Reaching watchtower level 1 queues the watchtower
            // popup, and reaching stronghold level 10 queues a GKI check. Levels 2 or 11 trigger
            // nothing.
            if (buildingEvent.IA == "watchtower" && buildingEvent.EA == 1)
            {
                QueueAction(new Action(ShowWatchtowerBuiltPopup));
            }
            if (buildingEvent.IA == "stronghold" && buildingEvent.EA == 10)
            {
                QueueAction(new Action(GKI));
            }
        }
        
        private void OnBuildingUpdated(KZF buildingEvent)
        {
            _gui.NF(buildingEvent);
        }

        private void OnMessageReceived(SubscriptionActivatedEvent message)
        {
            _gui.MF();
        }

        /// <summary>
        /// Calls _gui.MA with false for every slot and then calls _gui.VF, before handing the event
        /// to _gui.QF. OnSlotsChanged follows the same pattern with _gui.DF.
        /// </summary>
        private void OnSlotsConverted(BuildingUpgradeStartedEvent convertEvent)
        {
            foreach (BaseConfigurationData.BuildingSlotClientData slot in BVF)
            {
                _gui.MA(slot.Id, false);
            }
            _gui.VF();
            _gui.QF(convertEvent);
        }

        private void OnSlotsChanged(AZF changeEvent)
        {
            foreach (BaseConfigurationData.BuildingSlotClientData slot in BVF)
            {
                _gui.MA(slot.Id, false);
            }
            _gui.VF();
            _gui.DF(changeEvent);
        }
        
        #endregion
        
        #region Others

        private void ShowWatchtowerBuiltPopup()
        {
            // A.EQF is written with its namespace because, in an expression, the bare name EQF
            // would bind to this class's EQF method rather than to the type.
            WW.HUF("WatchtowerBuilt", A.EQF.RA("raids.watchtowerbuilt.message"), new EHA[0]);
        }

        private void OnShopChanged()
        {
            TryQueueLimitedOfferPopup();
            DispatchQueuedActions();
        }

        /// <summary>
        /// When the screen is active, the action is passed straight to GVN.I. Otherwise it waits in
        /// _queuedActions until DispatchQueuedActions runs.
        /// </summary>
        private void QueueAction(Action action)
        {
            if (Status == LTA.KA)
            {
                GVN.I(action);
                return;
            }
            _queuedActions.Enqueue(action);
        }

        /// <summary>
        /// The Status check is repeated on every pass. If running one action changes Status away
        /// from LTA.KA, the remaining actions stay queued until the next dispatch from GMA, YMA or
        /// OnShopChanged.
        /// </summary>
        private void DispatchQueuedActions()
        {
            while (_queuedActions.Count > 0 && Status == LTA.KA)
            {
                GVN.I(_queuedActions.Dequeue());
            }
        }

        #endregion

        /// <summary>
        /// Delegates to MVF.JA with the two slot ids and returns its OperationResult unchanged.
        /// </summary>
        public OperationResult SBF(string sourceSlotId, string targetSlotId)
        {
            return MVF.JA(sourceSlotId, targetSlotId);
        }

        public void PLF(string buildingId, string slotId)
        {
            JLA.SDF("Building " + buildingId + " on " + slotId);
            _playerData.PLF(buildingId, slotId);
        }

        /// <summary>
        /// Picks a confirmation text key from the StorageType of the building in slotId. Food, Iron
        /// and Recruits each have a key, and any other type leaves text null, which skips the
        /// dialog.
        /// </summary>
        public void MLF(string buildingId, string slotId, Action callback)
        {
            string text = null;
            HZF building = MVF.OA(slotId);
            switch (building.Config.StorageType)
            {
                    case ResourceType.Food:
                        text = "base.convert.confirmation.foodstorage"; break;

                    case ResourceType.Iron:
                        text = "base.convert.confirmation.ironstorage"; break;

                    case ResourceType.Recruits:
                        text = "base.convert.confirmation.house"; break;
            }
            // Inside convert, callback is passed to GVN.I before _playerData.MLF is called, so the
            // caller's callback comes first whichever path runs convert.
            Action convert = () =>
            {
                GVN.I(callback);
                JLA.SDF("Converting " + buildingId + " on " + slotId);
                _playerData.MLF(buildingId, slotId);
            };
            // No text key was found for this storage type, so convert runs at once without asking.
            if (string.IsNullOrEmpty(text))
            {
                GVN.I(convert);
                return;
            }
            // Only the "common.yes" button carries an action. It passes null to WW.YWF and then
            // runs convert. The "common.no" button has no action attached.
            WW.WWF("ConvertStorageConfirmation", 
                A.EQF.RA("convertbuilding.title"),
                A.EQF.RA(text),
                DialogType.Normal,
                new EHA[]
                {
                    new EHA("common.no"),
                    new EHA("common.yes", new Action(() =>
                    {
                        WW.YWF(null);
                        GVN.I(convert);
                    }), ZHA.ButtonStyle.Red, false)
                });
        }

        public void KQF(string slotId)
        {
            JLA.SDF("Unconverting building on " + slotId);
            _playerData.KQF(slotId);
        }

        /// <summary>
        /// Returns every building definition whose SlotType equals the type of the given slot. For
        /// example, a slot of one type yields all definitions of that same type, in dictionary
        /// order.
        /// </summary>
        public List<MPF> WBF(string slotId)
        {
            BuildingSlotType slotType = UBF(slotId);
            var buildings = _dataInterface.PA.Base.Buildings.Values;
            return buildings.Where(building => building.SlotType == slotType).ToList();
        }
        
        public List<MPF> TBF()
        {
            var buildings = _dataInterface.PA.Base.Buildings.Values;
            return buildings.Where(building => building.I).ToList();
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when slotId is not in the base slot
        /// configuration.
        /// </summary>
        public BuildingSlotType UBF(string slotId)
        {
            Dictionary<string, FZF> slots = _dataInterface.PA.Base.Slots;
            return slots[slotId].Type;
        }

        /// <summary>
        /// Returns whatever MVF.WA gives for the slot with true as the second argument. The result
        /// is marked CanBeNull, and callers such as QBF and TMF treat null as an empty slot.
        /// </summary>
        [CanBeNull]
        public HZF OBF(string slotId)
        {
            return MVF.WA(slotId, true);
        }

        public bool XBF(string slotId)
        {
            return MVF.ZA(slotId);
        }

        /// <summary>
        /// Handles the collect action per building type. Forge and TrainingCamp each have two
        /// branches: when YF() returns 0, the research-done branch runs; otherwise the claim branch
        /// runs. Every other type goes to _playerData.IWF, and a storage failure opens a WW.UTF
        /// prompt.
        /// </summary>
        public OperationResult LBF(HZF building, Action callback = null)
        {
            switch (building.TypeOfBuilding)
            {
                case GameLogic.Base.BuildingType.Forge:
                    {
                        // The direct cast throws InvalidCastException if a building reporting
                        // BuildingType.Forge is not an MAI. The same holds for WRI in the
                        // TrainingCamp case.
                        MAI forge = (MAI)building;
                        if (forge.YF() == 0)
                        {
                            // The item id is read before FQF is called, so the research-done
                            // dialog still gets the recipe's item id after the slot's state
                            // changes.
                            string itemId = forge.ActiveRecipe.ItemId;
                            _playerData.FQF(building.Slot);
                            GVN.I(callback);
                            WW.QTF(itemId, MZA.DialogType.ForgeResearchDone, null);
                            return OperationResult.Ok;
                        }
                        // Subscribes to VL only for the duration of IWF to capture the claimed
                        // item. If VL is not raised during that call, claimedItem stays null and
                        // null is what reaches WW.DTF.
                        AII claimedItem = null;
                        Action<AII> onForgeClaim = item => claimedItem = item;
                        _playerData.VL += onForgeClaim;
                        _playerData.IWF(building);
                        _playerData.VL -= onForgeClaim;
                        GVN.I(callback);
                        WW.DTF(claimedItem, null);
                        _gui.ZF(building.Slot);
                        return OperationResult.Ok;
                    }
                case GameLogic.Base.BuildingType.TrainingCamp:
                    {
                        WRI trainingCamp = (WRI)building;
                        if (trainingCamp.YF() == 0)
                        {
                            string recipeId = trainingCamp.ActiveRecipe.Id;
                            _playerData.HQF(building.Slot);
                            GVN.I(callback);
                            WW.QTF(recipeId, MZA.DialogType.TrainingCampResearchDone, null);
                            return OperationResult.Ok;
                        }
                        // The hero cap is checked through TF() before claiming. When the cap is
                        // reached, the method returns without calling IWF, so the camp keeps its
                        // result and the callback is not invoked.
                        if (trainingCamp.TF() == OperationResult.HeroCapReached)
                        {
                            WW.RTF("common.cancel", null, "herocap.notenough.expand");
                            return OperationResult.HeroCapReached;
                        }

                        // Each CQ event raised during IWF adds one HeroDefinition, so heroes can
                        // contain the same definition more than once.
                        List<HeroDefinition> heroes = new List<HeroDefinition>();
                        Action<GMF> onHeroClaim = claim => heroes.Add(claim.HA);
                        _playerData.CQ += onHeroClaim;
                        _playerData.IWF(building);
                        _playerData.CQ -= onHeroClaim;

                        // Deduplicates by Id and keeps the first of each group. Rewards, by
                        // contrast, get one entry per claim. For example, claims A, A, B give
                        // uniqueHeroes [A, B] and three rewards, each with Amount 1.
                        List<HeroDefinition> uniqueHeroes = new List<HeroDefinition>(heroes.GroupBy(hero => hero.Id).Select(group => group.First()));
                        List<CatalogueEntity> rewards = heroes.Select(hero => new CatalogueEntity
                        {
                            Id = hero.Id,
                            Type = EntityType.Hero,
                            Amount = 1
                        }).ToList();
                        // Both lists are built before the lambda is created. The lambda captures
                        // rewards and heroes, and these are what WW.ESF receives later.
                        WW.ZWF(uniqueHeroes, new Action(() => WW.ESF(rewards, heroes)));
                        GVN.I(callback);
                        _gui.ZF(building.Slot);
                        return OperationResult.Ok;
                    }
                default:
                    {
                        // The Watchtower check returns before the generic OutOfStorage check, so a
                        // watchtower never reaches the ProductionType prompt. For a watchtower,
                        // only the food and iron storage failures open WW.UTF.
                        OperationResult result = _playerData.IWF(building);
                        if (building.TypeOfBuilding == GameLogic.Base.BuildingType.Watchtower)
                        {
                            switch (result)
                            {
                                case OperationResult.OutOfFoodStorage:
                                    WW.UTF(ResourceType.Food, 500);
                                    break;
                                case OperationResult.OutOfIronStorage:
                                    WW.UTF(ResourceType.Iron, 500);
                                    break;
                            }
                            return result;
                        }
                        // For other buildings, OutOfStorage opens WW.UTF with the building's
                        // ProductionType. The result is returned unchanged in every case.
                        if (result == OperationResult.OutOfStorage)
                        {
                            ResourceType resourceType = building.Config.ProductionType;
                            WW.UTF(resourceType, 300);
                        }
                        return result;
                    }
            }
        }

        /// <summary>
        /// Finds the building with the highest level among those whose StorageType matches
        /// resourceType. Because the comparison is strict, a tie keeps the slot seen first. For
        /// example, Food storages at levels 2 and 5 select the level 5 slot.
        /// </summary>
        public void QBF(ResourceType resourceType)
        {
            ICollection<string> slotIds = _dataInterface.ZA.Z.Keys;
            string bestSlotId = string.Empty;
            int bestLevel = -1;
            foreach (string slotId in slotIds)
            {
                HZF building = OBF(slotId);
                if (building != null)
                {
                    if (building.Config.StorageType == resourceType && building.Level > bestLevel)
                    {
                        bestLevel = building.Level;
                        bestSlotId = slotId;
                    }
                }
            }
            // When no storage exists, KMF tries to point at a slot where one can be built, and a
            // true result ends the method there. If KMF returns false, _gui.FI receives the empty
            // bestSlotId.
            if (string.IsNullOrEmpty(bestSlotId) && KMF(resourceType))
            {
                return;
            }
            _gui.FI(bestSlotId, true);
        }

        public void DBF(string slotId)
        {
            if (string.IsNullOrEmpty(slotId))
            {
                return;
            }
            _gui.FI(slotId, true);
        }

        /// <summary>
        /// Empty or null ids are ignored. Otherwise the slot goes to _gui.TF, and a lambda calling
        /// _gui.BA for the same slot is handed to MXF.I.
        /// </summary>
        public void NBF(string slotId)
        {
            if (string.IsNullOrEmpty(slotId))
            {
                return;
            }
            _gui.TF(slotId, 0f, null);
            MXF.I(this, new Action(() => _gui.BA(slotId)));
        }

        public void PBF(string slotId)
        {
            if (EBF)
            {
                return;
            }
            // Throws KeyNotFoundException for a slot id that is not in the base slot
            // configuration.
            FZF slot = _dataInterface.PA.Base.Slots[slotId];
            if (!slot.I || OBF(slotId) == null)
            {
                return;
            }
            // The source id is stored first, so that EBF and PMA reflect relocation mode by the
            // time _gui.JI receives the candidate targets.
            _relocateSourceSlotId = slotId;
            _gui.JI(slotId, GetRelocateTargetSlotIds(slot));
            WW.MHF.RFI();
            MXF.I(this, 0.3f, new Action(ShowRelocateHint));
        }

        /// <summary>
        /// Shows the hint only while JRF.FF is false and sets FF afterwards, so later calls return
        /// early. JMF's relocate button sets FF before calling PBF, which suppresses this hint on
        /// that path.
        /// </summary>
        private void ShowRelocateHint()
        {
            if (JRF.FF)
            {
                return;
            }
            WW.WWF("RelocateHint", 
                A.EQF.RA("relocatehint.title"),
                A.EQF.RA("relocatehint.message"),
                DialogType.Normal, 
                new EHA[0]);
            JRF.FF = true;
        }

        /// <summary>
        /// Checks the move through VA.PA first. On any result other than Ok, the method returns and
        /// relocation mode stays active, so the player can pick another target.
        /// </summary>
        public void VBF(string targetSlotId)
        {
            if (_playerData.RXF.VA.PA(_relocateSourceSlotId, targetSlotId) != OperationResult.Ok)
            {
                return;
            }
            _playerData.BLF(_relocateSourceSlotId, targetSlotId);
            BBF(true);
            MasterAudio.PlaySoundAndForget("tap", 1f, null, 0f, null);
        }

        /// <summary>
        /// Resets the source to string.Empty, which makes EBF false, and passes the same flag to
        /// both _gui.EI and WW.MHF.HFI. GMA passes false. DMA and a successful VBF pass true.
        /// </summary>
        public void BBF(bool inProgress)
        {
            _relocateSourceSlotId = string.Empty;
            _gui.EI(inProgress);
            WW.MHF.HFI(inProgress);
        }

        private IEnumerable<string> GetRelocateTargetSlotIds(FZF sourceSlot)
        {
            var slots = _dataInterface.PA.Base.Slots.Values;
            return slots
                .Select(slot => new { slotConfig = slot, slotId = slot.Id })
                .Where(target => target.slotId != sourceSlot.Id && target.slotConfig.I && XBF(target.slotId))
                .Select(target => target.slotId);
        }

        /// <summary>
        /// Maps Food to "foodStorage", Iron to "ironStorage" and Recruits to "house". Any other
        /// resource returns false before _gui is touched.
        /// </summary>
        public bool KMF(ResourceType resourceType)
        {
            string buildingId;
            switch (resourceType)
            {
                    case ResourceType.Food:
                        buildingId = "foodStorage"; break;
                    case ResourceType.Iron:
                        buildingId = "ironStorage"; break;
                    case ResourceType.Recruits:
                        buildingId = "house"; break;
                    default:
                        return false;
            }
            // Calls _gui.WF before searching. When slots are found, only the first one in BVF
            // order is used, and the method returns true.
            _gui.WF();
            List<string> slotIds = AMF(buildingId);
            if (slotIds.Count > 0)
            {
                string targetSlotId = slotIds[0];
                _gui.TF(targetSlotId, 0f, null);
                MXF.I(this, new Action(() => _gui.BA(targetSlotId)));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects the slots where buildingId may be placed, in BVF order. A slot qualifies when
        /// XBF and MVF.HA are both true for it and its slot type admits a definition with that id.
        /// </summary>
        public List<string> AMF(string buildingId)
        {
            List<string> slotIds = new List<string>();
            foreach (BaseConfigurationData.BuildingSlotClientData slot in BVF)
            {
                string slotId = slot.Id;
                // These two slot ids are always skipped. The same ids are hard-coded elsewhere:
                // OMA uses area2_b1 for the forge steps and area1_a1 for the training camp steps,
                // and FMF also points at area1_a1.
                if (!(slotId == "area2_b1") && !(slotId == "area1_a1"))
                {
                    if (XBF(slotId) && MVF.HA(slotId) && WBF(slotId).Any(building => building.Id == buildingId))
                    {
                        slotIds.Add(slotId);
                    }
                }
            }
            return slotIds;
        }

        /// <summary>
        /// Points at the highest-level training camp. When there is none, it either points at slot
        /// "area1_a1" if the stronghold allows a camp, or shows a requirement dialog and points at
        /// the stronghold.
        /// </summary>
        public void FMF()
        {
            string slotId = string.Empty;
            int bestLevel = -1;
            List<HZF> trainingCamps = _playerData.RXF.VA.QA("trainingCamp", false);
            foreach (HZF trainingCamp in trainingCamps)
            {
                if (trainingCamp.Level > bestLevel)
                {
                    bestLevel = trainingCamp.Level;
                    slotId = trainingCamp.Slot;
                }
            }
            if (string.IsNullOrEmpty(slotId))
            {
                // The required level is the 1-based position of the first positive entry. For
                // example, [0, 0, 1] gives 3. If no entry is positive, the loop runs to the end
                // and the result equals the list length.
                int requiredStrongholdLevel = 0;
                List<int> buildingsPerStrongholdLevel = _dataInterface.PA.Base.Buildings["trainingCamp"].BuildingsPerStrongholdLevel;
                foreach (int amount in buildingsPerStrongholdLevel)
                {
                    requiredStrongholdLevel++;
                    if (amount > 0)
                    {
                        break;
                    }
                }
                // A stronghold at or above the required level returns early after _gui.TF on
                // "area1_a1", without calling FI.
                bool canBuildTrainingCamp = _playerData.RXF.VA.CA.Level >= requiredStrongholdLevel;
                if (canBuildTrainingCamp)
                {
                    _gui.TF("area1_a1", 0f, null);
                    return;
                }
                slotId = "stronghold";
                WW.WWF("UpgradeStrongholdToBuildTrainingCamp", 
                    A.EQF.RA("base.building.trainingcamp"),
                    new EQF("base.building.trainingcamp.requirement", requiredStrongholdLevel),
                    DialogType.Normal, 
                    new EHA[0]);
            }
            _gui.FI(slotId, true);
        }

        public void IMF(HZF building)
        {
            JLA.SDF(string.Concat(new string[]
            {
                "Upgrading ",
                building.Config.Id,
                " on slot ",
                building.Slot
            }));
            _playerData.ZLF(building);
        }

        public void JMF(HZF building)
        {
            EQF title = A.EQF.JA("$$", new object[]
            {
                new EQF(JQF.ZI(building.Config.Id)),
                new EQF("level.label", building.Level)
            });

            if (!FBF && _dataInterface.PA.Base.Slots[building.Slot].I)
            {
                WW.GTF(title, building,
                    new EHA[]
                    {
                        new EHA("button.relocate", new Action(() => WW.YWF(() =>
                        {
                            // Setting JRF.FF before PBF means ShowRelocateHint, handed to MXF.I
                            // inside PBF, finds the flag set and shows nothing on this path.
                            JRF.FF = true;
                            PBF(building.Slot);
                        })), ZHA.ButtonStyle.Normal, false)
                    });
                return;
            }
            WW.GTF(title, building, new EHA[0]);
        }

        /// <summary>
        /// Maps an upgrade failure to a dialog. A shortfall uses the cost at the building's current
        /// level, KA(building.Level). Unlisted reasons are only logged, and callback is not used
        /// for them.
        /// </summary>
        public void EMF(HZF building, OperationResult reason, Action callback)
        {
            JLA.SDF("Upgrade of " + building.Config.Id + " failed due to " + reason);
            switch (reason)
            {
            case OperationResult.OtherConstructionOngoing:
                ShowConstructionOngoing(callback);
                return;
            case OperationResult.NotEnoughFood:
                WW.YTF(building.Config.KA(building.Level), ResourceType.Food, callback);
                return;
            case OperationResult.NotEnoughIron:
                WW.YTF(building.Config.KA(building.Level), ResourceType.Iron, callback);
                return;
            case OperationResult.NeedsStrongholdUpgrade:
                ShowStrongholdUpgradeNeeded();
                return;
            default:
                UnityEngine.Debug.LogError("Unhandled upgrade fail case: " + reason);
                return;
            }
        }

        /// <summary>
        /// Same mapping as EMF for a new construction. The cost comes from KA(0) on the definition,
        /// and a NeedsStrongholdUpgrade reason falls to the logged default here.
        /// </summary>
        public void CMF(MPF building, OperationResult reason, Action callback)
        {
            JLA.SDF("Construction of " + building.Id + " failed due to " + reason);
            switch (reason)
            {
            case OperationResult.OtherConstructionOngoing:
                ShowConstructionOngoing(callback);
                return;
            case OperationResult.NotEnoughFood:
                WW.YTF(building.KA(0), ResourceType.Food, callback);
                return;
            case OperationResult.NotEnoughIron:
                WW.YTF(building.KA(0), ResourceType.Iron, callback);
                return;
            default:
                UnityEngine.Debug.LogError("Unhandled build fail case: " + reason);
                return;
            }
        }

        /// <summary>
        /// Offers to skip the ongoing construction chosen by FindCheapestBuildingToSkip. Two dialog
        /// forms exist, and both lead to onSkipped through VLF or, if the timer already finished,
        /// directly.
        /// </summary>
        private void ShowConstructionOngoing(Action onSkipped)
        {
            HZF buildingToSkip = FindCheapestBuildingToSkip();
            ShopConfig shop = _dataInterface.PA.Shop;
            ICollection<CatalogueProduct> products = shop.Products.Values;
            // First throws InvalidOperationException when the shop lists no product of type
            // Subscription.
            CatalogueProduct subscription = products.First(product => product.ProductType == ProductType.Subscription);
            // True when _shopManager.ZAF returns null for the subscription id or when
            // subscriptions are disabled in the shop config.
            bool noSubscriptionOffer = _shopManager.ZAF(subscription.Id) == null || !shop.SubscriptionEnabled;
            // The WWF dialog with wait and skip buttons is used when MVF.IA exceeds 1 or there is
            // no subscription offer. Otherwise the shorter WW.ZUF prompt is used. When the WWF
            // dialog shows with an offer available, the ".2" title and message variants name the
            // building to skip.
            if (MVF.IA > 1 || noSubscriptionOffer)
            {
                string key;
                if (noSubscriptionOffer)
                {
                    key = "base.buildinginprogress.title";
                }
                else
                {
                    key = "base.buildinginprogress.title.2";
                }
                EQF message;
                if (noSubscriptionOffer)
                {
                    message = new EQF("base.buildinginprogress.message");
                }
                else
                {
                    message = new EQF("base.buildinginprogress.message.2", new EQF(JQF.ZI(buildingToSkip.Config.Id)));
                }
                WW.WWF("OtherConstructionOngoing",
                    A.EQF.RA(key),
                    message,
                    DialogType.Normal,
                    new EHA[]
                    {
                        new EHA("button.wait"),
                        new EHA("button.skip",
                            HHA.IA(ResourceType.Gems),
                            CQF.Z(buildingToSkip.LA.CurrentSkipCost.ToString()),
                            new Action(() =>
                            {
                                WW.YWF(null);
                                // The timer may finish between showing the dialog and pressing the
                                // button. In that case, onSkipped is passed to GVN.I without going
                                // through VLF.
                                if (buildingToSkip.LA.Finished)
                                {
                                    GVN.I(onSkipped);
                                    return;
                                }
                                VLF(buildingToSkip, onSkipped);
                            }),
                            ZHA.ButtonStyle.Normal)
                    });
                return;
            }
            WW.ZUF(buildingToSkip.LA.CurrentSkipCost, new EQF("base.buildinginprogress.message"), new Action(() =>
            {
                if (buildingToSkip.LA.Finished)
                {
                    GVN.I(onSkipped);
                    return;
                }
                VLF(buildingToSkip, onSkipped);
            }));
        }

        /// <summary>
        /// Gathers the buildings from both MVF.YA and MVF.SA and sorts them ascending by LA.UA, so
        /// the first element is the one with the smallest value. First throws if both lists are
        /// empty.
        /// </summary>
        private HZF FindCheapestBuildingToSkip()
        {
            List<string> slotIds = MVF.YA();
            slotIds.AddRange(MVF.SA());
            List<HZF> buildings = new List<HZF>();
            foreach (string slotId in slotIds)
            {
                HZF building = MVF.OA(slotId);
                buildings.Add(building);
            }
            buildings.Sort((first, second) => first.LA.UA.CompareTo(second.LA.UA));
            return buildings.First();
        }

        /// <summary>
        /// The message shows the stronghold level one above the current one. For example, level 4
        /// asks for 5. The OK button runs GoToStronghold.
        /// </summary>
        private void ShowStrongholdUpgradeNeeded()
        {
            int newStrongholdLevel = MVF.CA.Level + 1;
            WW.WWF("NeedsStrongholdUpgrade",
                A.EQF.RA(""),
                new EQF("base.insufficientstrongholdlvl.message",
                newStrongholdLevel), 
                DialogType.Normal, 
                new EHA[]
                {
                    new EHA("button.ok", new Action(GoToStronghold), ZHA.ButtonStyle.Normal, false)
                });
        }

        /// <summary>
        /// Does nothing unless this screen is active. The building in slotId must exist, because
        /// its Config is read without a null check.
        /// </summary>
        public void GMF(string slotId, Action onUpgradeConfirmed)
        {
            if (Status != LTA.KA)
            {
                return;
            }
            HZF building = OBF(slotId);
            MDF upgradeCost = building.Config.KA(building.Level);
            UnityEngine.Sprite costIcon = HHA.IA(upgradeCost.Z);
            TextColor costColor;
            // The cost is shown in white when IKI returns Ok and in red for any other result. The
            // button stays enabled in both cases.
            if (IKI(building) == OperationResult.Ok)
            {
                costColor = TextColor.White;
            }
            else
            {
                costColor = TextColor.Red;
            }
            // The title shows the target level, one above the current level. For example, a level
            // 3 building shows 4.
            WW.HTF(new EQF("base.upgradedialog.title", building.Level + 1), 
                building,
                new EHA[]
                {
                    new EHA("base.upgrade", costIcon, costColor, CQF.Z(upgradeCost.I.ToString()), new Action(() =>
                    {
                        WW.YWF(null);
                        GVN.I(onUpgradeConfirmed);
                    }), ZHA.ButtonStyle.Normal)
                });
        }

        public void YMF(string key)
        {
            WW.XYF(key);
        }

        public void SMF(string key)
        {
            WW.LYF(key);
        }

        public void STF()
        {
            WW.STF();
        }

        /// <summary>
        /// Checks CanSkip both before and inside skip, because skip may run only after the QUF
        /// confirmation. If the timer can no longer be skipped by then, nothing is spent and
        /// onSkipped is not invoked.
        /// </summary>
        public void VLF(HZF building, Action onSkipped)
        {
            if (!building.LA.CanSkip)
            {
                STF();
                return;
            }
            Action skip = () =>
            {
                if (!building.LA.CanSkip)
                {
                    return;
                }
                _playerData.VLF(building);
                GVN.I(onSkipped);
            };
            // With the FreeSkipTimers modifier, skip is passed to GVN.I without the WW.QUF cost
            // prompt.
            if (_playerData.RXF.PA.JA(GameLogicModifier.FreeSkipTimers))
            {
                GVN.I(skip);
                return;
            }
            WW.QUF(building.LA.CurrentSkipCost, skip);
        }

        /// <summary>
        /// Handles skipping for the forge's HF timer. A non-forge building, or one whose HF cannot
        /// be skipped, ends in STF. The confirm action checks CanSkip again before calling
        /// _playerData.EQF.
        /// </summary>
        public void EQF(HZF building, Action onSkipped)
        {
            MAI forge = building as MAI;
            if (forge == null || !forge.HF.CanSkip)
            {
                STF();
                return;
            }
            WW.QUF(forge.HF.CurrentSkipCost, new Action(() =>
            {
                if (!forge.HF.CanSkip)
                {
                    return;
                }
                _playerData.EQF(building.Slot);
                GVN.I(onSkipped);
            }));
        }

        /// <summary>
        /// Same pattern as EQF for a training camp's HF timer, ending in _playerData.SQF.
        /// </summary>
        public void SQF(HZF building, Action onSkipped)
        {
            WRI trainingCamp = building as WRI;
            if (trainingCamp == null || !trainingCamp.HF.CanSkip)
            {
                STF();
                return;
            }
            WW.QUF(trainingCamp.HF.CurrentSkipCost, new Action(() =>
            {
                if (!trainingCamp.HF.CanSkip)
                {
                    return;
                }
                _playerData.SQF(building.Slot);
                GVN.I(onSkipped);
            }));
        }

        /// <summary>
        /// Maps the slot through VA.VA before indexing the client slot data. The dictionary indexer
        /// throws if the mapped id is absent.
        /// </summary>
        public BaseConfigurationData.BuildingSlotClientData WMF(string slotId)
        {
            return _dataInterface.ZA.Z[_playerData.RXF.VA.VA(slotId)];
        }

        /// <summary>
        /// An empty slot gets the sprite for its slot type. When NA is set, level 0 uses
        /// ConstructInProgress and higher levels use UpgradeInProgress. Otherwise the sprite comes
        /// from clientData.I for the level.
        /// </summary>
        public UnityEngine.Sprite TMF(string slotId)
        {
            HZF building = OBF(slotId);
            if (building == null)
            {
                BuildingSlotType slotType = _dataInterface.PA.Base.Slots[slotId].Type;
                return _dataInterface.ZA.JA(slotType);
            }
            BaseConfigurationData.BuildingClientData clientData = _dataInterface.ZA.I[building.Config.Id];
            if (building.NA)
            {
                UnityEngine.Sprite sprite;
                if (building.Level > 0)
                {
                    sprite = clientData.UpgradeInProgress;
                }
                else
                {
                    sprite = clientData.ConstructInProgress;
                }
                return sprite;
            }
            return clientData.I(building.Level);
        }

        /// <summary>
        /// Returns an empty list when the slot is empty or NA is set. Otherwise it returns the
        /// per-level sequence from the building's client data.
        /// </summary>
        public IEnumerable<BaseConfigurationData.BuildingAnimation> UMF(string slotId)
        {
            HZF building = OBF(slotId);
            if (building == null || building.NA)
            {
                return new List<BaseConfigurationData.BuildingAnimation>();
            }
            BaseConfigurationData.BuildingClientData clientData = _dataInterface.ZA.I[building.Config.Id];
            return clientData.Z(building.Level);
        }

        public UnityEngine.Sprite OMF(string tickId)
        {
            return _dataInterface.MA.I[tickId].I();
        }

        public string XMF(HZF building)
        {
            return JQF.WF(JQF.ZI(building.Config.Id), (string)null);
        }

        /// <summary>
        /// Level 0 yields an empty string, so no level label is shown. Any other level is formatted
        /// with the "heroportrait.level" key.
        /// </summary>
        public string LMF(HZF building)
        {
            int level = building.Level;
            string result;
            if (level == 0)
            {
                result = string.Empty;
            }
            else
            {
                result = JQF.WF("heroportrait.level", level);
            }
            return result;
        }

        public void QMF(string key)
        {
            WW.UYF(key);
        }

        public void DMF(string key)
        {
            WW.OYF(key);
        }

        public void NMF()
        {
            WW.WGF();
        }

        public void PMF()
        {
            WW.CUF();
        }

        /// <summary>
        /// Unlike NBF, this method calls _gui.BA directly after _gui.TF rather than through MXF.I.
        /// </summary>
        public void ZMF(bool openDialog)
        {
            _gui.TF("watchtower", 0f, null);
            _gui.BA("watchtower");
            if (openDialog)
            {
                VMF();
            }
        }

        public void VMF()
        {
            WW.QYF();
        }

        public void BMF()
        {
            _gui.FI("stronghold", true);
        }
        
        public ICollection<BaseConfigurationData.BaseSectionData> MMF()
        {
            return _dataInterface.ZA.AA.Values;
        }

        /// <summary>
        /// True when the section needs a higher stronghold level than the current one. For example,
        /// a requirement of 5 at level 4 gives true, and at level 5 gives false.
        /// </summary>
        public bool KKI(BaseConfigurationData.BaseSectionData section)
        {
            return section.StrongholdLevelRequirement > MVF.CA.Level;
        }

        /// <summary>
        /// Returns the id of the unlocked section with the highest requirement. Last throws when no
        /// section is unlocked, and List.Sort does not keep the original order among equal
        /// requirements.
        /// </summary>
        public string AKI()
        {
            List<BaseConfigurationData.BaseSectionData> sections = _dataInterface.ZA.AA.Values.ToList();
            List<BaseConfigurationData.BaseSectionData> unlockedSections = sections.Where(section => !KKI(section)).ToList();
            unlockedSections.Sort((first, second) => first.StrongholdLevelRequirement.CompareTo(second.StrongholdLevelRequirement));
            return unlockedSections.Last().Id;
        }

        /// <summary>
        /// Returns the first section for which KKI is true, in dictionary enumeration order, or
        /// null when every section is unlocked.
        /// </summary>
        public BaseConfigurationData.BaseSectionData FKI()
        {
            return _dataInterface.ZA.AA.Values.FirstOrDefault(section => KKI(section));
        }

        /// <summary>
        /// Tests the cost of upgrading from the current level, KA(Level), against the player state
        /// through AA and returns that result.
        /// </summary>
        public OperationResult IKI(HZF building)
        {
            return building.Config.KA(building.Level).AA(_playerData.RXF);
        }

        /// <summary>
        /// Does nothing unless _shopManager.QAF is true. At most one popup is enqueued per call: an
        /// expired lottery promo with an active offer wins, and otherwise the first limited offer
        /// that can be shown.
        /// </summary>
        private void TryQueueLimitedOfferPopup()
        {
            BEI offers = _playerData.RXF.FF;
            if (!_shopManager.QAF)
            {
                return;
            }
            if (IsLotteryPromoExpired() && _playerData.RXF.FF.HasActiveOffer)
            {
                // Enqueues directly rather than through QueueAction, so the popup waits for
                // DispatchQueuedActions even when the screen is already active. Each enqueue also
                // copies OTF.EA into JRF.VA.
                _queuedActions.Enqueue(new Action(WW.TYF));
                JRF.VA = OTF.EA;
                return;
            }
            IEnumerable<CatalogueProduct> limitedOffers = _dataInterface.PA.Shop.Products.Values.Where(product => product.ProductType == ProductType.LimitedOffer);
            foreach (CatalogueProduct product in limitedOffers)
            {
                // An offer is chosen only when CanShowLimitedOffer allows it and the shop manager
                // returns a product for its id. _playerData.LXF is called before queueing, and the
                // loop stops at the first match.
                if (offers.CanShowLimitedOffer(product.Id) && _shopManager.ZAF(product.Id) != null)
                {
                    _playerData.LXF(product.Id);
                    _queuedActions.Enqueue(new Action(WW.TYF));
                    JRF.VA = OTF.EA;
                    break;
                }
            }
        }

        /// <summary>
        /// Compares the gap between OTF.EA and the stored JRF.VA with the configured duration. For
        /// example, a duration of 100 with a gap of 101 counts as expired, while a gap of exactly
        /// 100 does not.
        /// </summary>
        private bool IsLotteryPromoExpired()
        {
            long promoTimerDuration = _dataInterface.PA.Shop.Lottery.PromoTimerDuration;
            return OTF.EA - JRF.VA > promoTimerDuration;
        }

        /// <summary>
        /// Queues the popup only when no tutorial step is current, a lottery promotion is available
        /// and no offer is active.
        /// </summary>
        private void TryQueuePendingOfferPopup()
        {
            if (_tutorialManager.PFJ == null && 
                _playerData.RXF.FF.LotteryPromotionAvailable && 
                !_playerData.RXF.FF.HasActiveOffer)
            {
                _queuedActions.Enqueue(new Action(ShowPendingOfferPopup));
            }
        }

        /// <summary>
        /// Skipped whenever anything is already queued, so it never stacks behind an offer popup.
        /// The XP level, play time and cooldown from the Facebook config must all be met.
        /// </summary>
        private void TryQueueFacebookLikePopup()
        {
            if (_queuedActions.Count > 0)
            {
                return;
            }
            JNF facebook = _dataInterface.PA.Facebook;
            if (_playerData.RXF.DA.XpLevel < facebook.LikeUsPopupMinXpLevel || 
                _playerData.RXF.UF < facebook.LikeUsPopupMinPlayTime)
            {
                return;
            }
            // JRF.BA is written by ShowFacebookLikePopup when the popup runs. For example, a
            // cooldown of 100 with a gap of 99 skips the popup, and a gap of 100 queues it.
            long timeSinceLastPopup = OTF.JA - JRF.BA;
            if (timeSinceLastPopup < facebook.LikeUsPopupCooldown)
            {
                return;
            }
            _queuedActions.Enqueue(new Action(ShowFacebookLikePopup));
        }

        private bool TryShowBaseHint(bool inBattle = false)
        {
            return false;
        }

        /// <summary>
        /// Returns without queueing while a tutorial step is current. Otherwise, when MVF.FA is
        /// true and the AdvancedBuildings tutorial is not yet reported, it queues the popup through
        /// QueueAction.
        /// </summary>
        public void GKI()
        {
            if (_tutorialManager.PFJ != null)
            {
                return;
            }
            if (MVF.FA && 
                !_playerData.RXF.PA.IA(SimpleTutorialType.AdvancedBuildings))
            {
                QueueAction(new Action(ShowAdvancedBuildingsPopup));
            }
        }

        /// <summary>
        /// Applies the current tutorial step. With no step, it calls WW.AWF. Each known step id
        /// highlights a fixed slot or button, and any id not listed falls through without action.
        /// </summary>
        public void OMA()
        {
            if (Status != LTA.KA)
            {
                return;
            }
            if (_tutorialManager.PFJ == null)
            {
                WW.AWF();
                return;
            }
            string tutorialId = _tutorialManager.PFJ.Id;
            switch (tutorialId)
            {
                case "construct_mine_slot":
                    WW.MHF.GII(0);
                    HighlightBuildSlot(tutorialId, "area1_a3");
                    return;
                case "construct_mine_skip_dropdown":
                    HighlightDropDown("area1_a3", true);
                    return;
                case "construct_mine_skip":
                    HighlightSkipButton(tutorialId, "area1_a3", true, 0.6f);
                    return;
                case "skip_gem_cost":
                    WW.BSF(WW.MHF.BAI, new Action(HideHintsAndCompleteStep), ArrowPosition.None, A.EQF.RA(JQF.PJ(tutorialId)), TextAnchor.MiddleCenter, false, true);
                    return;
                case "construct_iron_storage_slot":
                    HighlightBuildSlot(tutorialId, "area1_b3");
                    return;
                case "construct_iron_storage_skip_dropdown":
                    HighlightDropDown("area1_b3", true);
                    return;
                case "construct_iron_storage_skip":
                    HighlightSkipButton(tutorialId, "area1_b3", false, 1f);
                    return;
                case "construct_house_slot":
                    HighlightBuildSlot(tutorialId, "area1_b2");
                    return;
                case "construct_house_skip_dropdown":
                    HighlightDropDown("area1_b2", true);
                    return;
                case "construct_house_skip":
                    HighlightSkipButton(tutorialId, "area1_b2", false, 1f);
                    return;
                case "collect_iron":
                    BuildingEntryGUI mineSlot = _gui.AF("area1_a3");
                    _gui.TF("area1_a3", 0f, null);
                    mineSlot.ShowTooltip();
                    WW.BSF(mineSlot.TooltipRectTransform, new Action(() => HideHintsAndCompleteStepAfter(1.2f)), ArrowPosition.Up, A.EQF.RA(JQF.PJ(tutorialId)), TextAnchor.UpperCenter, true, true);
                    return;
                case "recruits":
                    _gui.TF("area1_b2", 0f, null);
                    WW.BSF(WW.MHF.MAI, new Action(HideHintsAndCompleteStep), ArrowPosition.None, A.EQF.RA(JQF.PJ(tutorialId)), TextAnchor.MiddleCenter, false, true);
                    return;
                case "open_notifications_dialog":
                    // This step is completed immediately through EIJ, rather than by a highlight
                    // callback as in the other steps.
                    WW.QSF(true);
                    _tutorialManager.EIJ();
                    return;
                case "missions_open_menu":
                    WW.BSF(WW.MHF.ZAI, new Action(HideHintsAndCompleteStep), ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, true);
                    return;
                case "summon_great_open_menu":
                case "summon_hero_open_menu":
                    WW.MHF.GII(0);
                    WW.BSF(WW.MHF.VAI, new Action(HideHintsAndCompleteStep), ArrowPosition.Left, null, TextAnchor.MiddleCenter, true, true);
                    return;
                // When the forge slot is already occupied, the method returns without highlighting
                // or completing the step.
                case "build_forge":
                    string forgeSlotId = "area2_b1";
                    if (OBF(forgeSlotId) != null)
                    {
                        return;
                    }
                    _gui.MA(forgeSlotId, true);
                    _gui.TF(forgeSlotId, 0f, null);
                    WW.BSF(_gui.KF(forgeSlotId), new Action(HideHintsAndCompleteStep), ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, true);
                    return;
                case "select_forge":
                    HZF forge = OBF("area2_b1");
                    if (forge == null)
                    {
                        return;
                    }
                    // A skippable timer is skipped through VLF with no callback before the
                    // drop-down is shown. HighlightDropDown is called with false, so a missing
                    // timer does not end the step early.
                    if (forge.LA.CanSkip)
                    {
                        VLF(forge, null);
                        _gui.ZF(forge.Slot);
                    }
                    HighlightDropDown(forge.Slot, false);
                    return;
                case "open_forge":
                    HighlightOpenButton("area2_b1");
                    return;
                case "training_camp_select_slot":
                    if (OBF("area1_a1") != null)
                    {
                        return;
                    }
                    _gui.MA("area1_a1", true);
                    _gui.TF("area1_a1", 0f, null);
                    WW.BSF(_gui.KF("area1_a1"), new Action(HideHintsAndCompleteStep), ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, true);
                    return;
                case "select_training_camp":
                    HZF trainingCamp = OBF("area1_a1");
                    if (trainingCamp == null)
                    {
                        return;
                    }
                    if (trainingCamp.LA.CanSkip)
                    {
                        VLF(trainingCamp, null);
                        _gui.ZF(trainingCamp.Slot);
                    }
                    HighlightDropDown(trainingCamp.Slot, false);
                    return;
                case "open_training":
                    HighlightOpenButton("area1_a1");
                    return;
                case "stronghold_upgrade_select":
                    _gui.MA("stronghold", true);
                    _gui.TF("stronghold", 0f, null);
                    WW.BSF(_gui.KF("stronghold"), new Action(HideHintsAndCompleteStep), ArrowPosition.Down, A.EQF.RA(JQF.PJ(tutorialId)), TextAnchor.UpperCenter, true, true);
                    return;
                case "stronghold_upgrade_open_dialog":
                    // RI(0) returns null when no drop-down is open. That case is logged and the
                    // step is left uncompleted.
                    NPA upgradeButton = _gui.RI(0);
                    if (upgradeButton == null)
                    {
                        JLA.YDF("Upgrade button not found, drop down menu not there!");
                        return;
                    }
                    WW.BSF(upgradeButton.GetComponent<RectTransform>(), new Action(HideHintsAndCompleteStep), ArrowPosition.Left, null, TextAnchor.UpperCenter, true, true);
                    return;
                case "stronghold_upgrade_skip_dropdown":
                    HighlightDropDown("stronghold", true);
                    return;
                case "stronghold_upgrade_skip":
                    HighlightSkipButton(tutorialId, "stronghold", false, 1f);
                    return;
                case "stronghold_upgrade_pan":
                    WW.KWF();
                    // The hint display is wrapped in a lambda passed to _gui.TF with 0.2f, and the
                    // lambda calls WW.MSF with HideHintsAndCompleteStep as its callback.
                    _gui.TF("area2_b1", 0.2f, new Action(() => WW.MSF(new Action(HideHintsAndCompleteStep), A.EQF.RA(JQF.PJ(tutorialId)), TextAnchor.MiddleCenter, null, TextAnchor.UpperCenter, true)));
                    return;
                case "battle_1_2_menu":
                    WW.BSF(WW.MHF.AFI, new Action(HideHintsAndCompleteStep), ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, true);
                    return;
                case "collect_mission_open_menu":
                    WW.BSF(WW.MHF.ZAI, new Action(HideHintsAndCompleteStep), ArrowPosition.Up, A.EQF.RA(JQF.PJ(tutorialId)), TextAnchor.MiddleCenter, true, true);
                    return;
            }
        }

        /// <summary>
        /// Highlights the first drop-down button of a slot. When that button is missing, the
        /// drop-down is closed through _gui.PA and the step completes at once, so the tutorial does
        /// not wait on a button that never appears.
        /// </summary>
        private void HighlightSkipButton(string tutorialId, string slotId, bool showLabel, float delay = 1f)
        {
            _gui.MA(slotId, false);
            NPA skipButton = _gui.RI(0);
            if (skipButton == null)
            {
                _gui.PA();
                HideHintsAndCompleteStep();
                return;
            }
            skipButton.EA();
            string labelKey;
            if (showLabel)
            {
                labelKey = JQF.PJ(tutorialId);
            }
            else
            {
                labelKey = null;
            }
            // Pressing the highlighted button closes the drop-down and completes the step through
            // HideHintsAndCompleteStepAfter with the given delay value. A null labelKey still goes
            // through A.EQF.RA.
            WW.BSF(skipButton.GetComponent<RectTransform>(), new Action(() =>
            {
                _gui.PA();
                HideHintsAndCompleteStepAfter(delay);
            }), ArrowPosition.Down, A.EQF.RA(labelKey), TextAnchor.UpperCenter, true, true);
        }

        /// <summary>
        /// Unlike HighlightSkipButton, a missing button only logs an error, and the step stays
        /// open.
        /// </summary>
        private void HighlightOpenButton(string slotId)
        {
            _gui.MA(slotId, false);
            NPA openButton = _gui.RI(0);
            if (openButton == null)
            {
                UnityEngine.Debug.LogError("There is no open button!");
                return;
            }
            WW.BSF(openButton.GetComponent<RectTransform>(), new Action(CloseDropDownAndCompleteStep), ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, true);
        }

        /// <summary>
        /// With requireTimer set, a missing building or one whose NA is false completes the step at
        /// once, because the step relies on that state. In that case, the log line is written only
        /// when JLA.CDF is true.
        /// </summary>
        private void HighlightDropDown(string slotId, bool requireTimer = true)
        {
            _gui.MA(slotId, false);
            HZF building = OBF(slotId);
            // Both the null check and the NA check are short-circuited by requireTimer being
            // false, which the forge and training camp selection steps rely on.
            if (requireTimer && (building == null || !building.NA))
            {
                if (JLA.CDF)
                {
                    JLA.YDF("No timer, app was killed. Skipping step!");
                }
                _gui.PA();
                HideHintsAndCompleteStep();
                return;
            }
            _gui.TF(slotId, 0f, null);
            _gui.FI(slotId, false);
            HideHintsAndCompleteStepAfter(0.1f);
        }

        /// <summary>
        /// Calls _gui.MA with true and _gui.TF for the slot, then anchors the hint to the element
        /// returned by _gui.KF. The hint's callback completes the step.
        /// </summary>
        private void HighlightBuildSlot(string tutorialId, string slotId)
        {
            _gui.MA(slotId, true);
            _gui.TF(slotId, 0f, null);
            WW.BSF(_gui.KF(slotId), new Action(HideHintsAndCompleteStep), ArrowPosition.Up, A.EQF.RA(JQF.PJ(tutorialId)), TextAnchor.UpperCenter, true, true);
        }

        private void HideHintsAndCompleteStep()
        {
            WW.KWF();
            _tutorialManager.EIJ(false);
        }

        /// <summary>
        /// Calls WW.KWF at once and hands CompleteTutorialStep to MXF.I with the given value,
        /// rather than calling EIJ directly as HideHintsAndCompleteStep does.
        /// </summary>
        private void HideHintsAndCompleteStepAfter(float delay)
        {
            WW.KWF();
            MXF.I(this, delay, new Action(CompleteTutorialStep));
        }

        /// <summary>
        /// Passes null to WW.YWF and then points at the stronghold through _gui.FI. The OK button
        /// in ShowStrongholdUpgradeNeeded uses this.
        /// </summary>
        private void GoToStronghold()
        {
            WW.YWF(null);
            _gui.FI("stronghold", true);
        }

        /// <summary>
        /// Rechecks availability, because the popup may run long after TryQueuePendingOfferPopup
        /// queued it. _playerData.UXF is called before WW.TSF.
        /// </summary>
        private void ShowPendingOfferPopup()
        {
            if (!_playerData.RXF.FF.LotteryPromotionAvailable)
            {
                return;
            }
            _playerData.UXF();
            WW.TSF();
        }

        /// <summary>
        /// Stores OTF.JA into JRF.BA before showing the popup. That stored value is what
        /// TryQueueFacebookLikePopup measures the cooldown against.
        /// </summary>
        private void ShowFacebookLikePopup()
        {
            JRF.BA = OTF.JA;
            WW.LUF();
        }

        /// <summary>
        /// Uses DialogType.DecisionNeeded with a single OK button, and that button's action is
        /// OnAdvancedBuildingsConfirmed.
        /// </summary>
        private void ShowAdvancedBuildingsPopup()
        {
            WW.WWF("AdvancedBuildingsTutorial",
                A.EQF.RA("convertbuilding.title"),
                A.EQF.RA(JQF.PJ("base.advancedbuildings")),
                DialogType.DecisionNeeded,
                new EHA[]
                {
                    new EHA("common.ok", new Action(OnAdvancedBuildingsConfirmed), ZHA.ButtonStyle.Normal, false)
                });
        }

        private void CloseDropDownAndCompleteStep()
        {
            _gui.PA();
            HideHintsAndCompleteStepAfter(0.1f);
        }

        private void CompleteTutorialStep()
        {
            _tutorialManager.EIJ(false);
        }

        /// <summary>
        /// Passes AdvancedBuildings to _playerData.ELF before closing the dialog through WW.YWF and
        /// calling WW.AWF.
        /// </summary>
        private void OnAdvancedBuildingsConfirmed()
        {
            _playerData.ELF(SimpleTutorialType.AdvancedBuildings);
            WW.YWF(null);
            WW.AWF();
        }
    }
}
