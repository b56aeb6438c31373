/*
 * Holds a player's base: base buildings keyed by slot, advanced buildings keyed by config id, a
 * map from slot to advanced config id and a relocation map, all serialized as JSON. KF must run
 * before anything else, because it sets the game logic and config and wires each stored building.
 * On a preset start it also creates the stronghold, which CA, NA and the level checks rely on.
 * Queries and operations resolve a slot through IF, so a slot whose base building is inactive is
 * served by the advanced building converted onto it. Each operation first calls its matching
 * validation method through XUF and then changes state.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Base;
using GameLogic.Tutorials;
using GameLogicSupport.Json;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Base configuration read from JSON. It holds starting resource amounts and storage
    /// capacities, building and slot definitions keyed by id, and the level, time and cost values
    /// for advanced conversion.
    /// </summary>
    public sealed class VPF
    {
#region public stuff
        public static string I;
        public static string Z;
        public static string KA;
        public static string AA;
        public static string FA;
        public static string IA;
        public static string JA;
        public static string EA;
        public static string CA;
        public static string RA;
        public static string HA;
        public static string GA;
#endregion
        [Json] public int InitialFoodAmount;
        [Json] public int InitialIronAmount;
        [Json] public int InitialRecruitsAmount;
        /// <summary>
        /// These starting capacities are where BPF.XA begins before it adds each building's share.
        /// </summary>
        [Json] public int InitialFoodStorageCapacity;
        [Json] public int InitialIronStorageCapacity;
        [Json] public int InitialRecruitStorageCapacity;
        [Json] public int ShowCollectTimeout;
        [Json] public int MaxPvpEnergy;
        [Json] public int OutpostContributionPerMil;
        [Json][BUF("id")] public Dictionary<string, MPF> Buildings;
        [Json][BUF("id")] public Dictionary<string, FZF> Slots;
        [Json] public LootTierConfig VideoAdsLoot;
        /// <summary>
        /// BPF.FA compares the stronghold level with this value.
        /// </summary>
        [Json] public int ConvertToAdvancedStrongholdLevelRequired;
        /// <summary>
        /// BA refuses a conversion while the slot's building is below this level.
        /// </summary>
        [Json] public int ConvertToAdvancedBuildingLevelRequired;
        [Json] public int ConvertBuildingSeconds;
        [Json] public int ConvertBuildingSkipCost;
    }

    public sealed class BPF : RZF
    {
        /// <summary>
        /// These two fields are set in KF, so every member that reads them needs KF to have run.
        /// </summary>
        private HNF _gameLogic;
        private VPF _config;
        /// <summary>
        /// Maps a relocated slot to the building id shown there. VA falls back to the slot itself,
        /// so HF never stores a slot that maps to its own id.
        /// </summary>
        [Json] private Dictionary<string, string> _slotMapping;
        /// <summary>
        /// Keyed by config id, so at most one advanced building exists per config. An entry stays
        /// after XF so that a later conversion reuses it.
        /// </summary>
        [Json] private Dictionary<string, BuildingState> _advancedBuildings;
        /// <summary>
        /// Maps a slot to the config id of the advanced building converted onto it. IF follows this
        /// map when the slot's base building is inactive.
        /// </summary>
        [Json] private Dictionary<string, string> _slotToAdvancedBuildingId;
        /// <summary>
        /// Base buildings keyed by slot id, with the stronghold stored under the key "stronghold".
        /// </summary>
        private Dictionary<string, BuildingState> _buildings;
        public BPF()
        {
        }

        public bool FA
        {
            get { return CA.Level >= _config.ConvertToAdvancedStrongholdLevelRequired; }
        }

        /// <summary>
        /// The number of constructions JA allows at once: 2 with an active subscription, otherwise
        /// 1.
        /// </summary>
        public int IA
        {
            get
            {
                return _gameLogic.LF.IsSubscriptionActive ? 2 : 1;
            }
        }
        [Json]
        public Dictionary<string, BuildingState> Buildings
        {
            get { return _buildings; }
            private set { _buildings = value; }
        }

        /// <summary>
        /// _gameLogic and _config are assigned before the wiring loops and before FF, because the
        /// building wiring, JA and the factory all read them.
        /// </summary>
        public void KF(HNF gameLogic, bool wasPreset)
        {
            if (wasPreset)
            {
                Buildings = new Dictionary<string, BuildingState>();
                _slotMapping = new Dictionary<string, string>();
                _advancedBuildings = new Dictionary<string, BuildingState>();
                _slotToAdvancedBuildingId = new Dictionary<string, string>();
            }

            _gameLogic = gameLogic;
            _config = _gameLogic.Config.Base;
            Dictionary<string, MPF> configs = _config.Buildings;

            foreach (BuildingState building in Buildings.Values)
            {
                building.UA(_gameLogic, XUF.IA(building.ConfigId, configs));
            }

            foreach (BuildingState building in _advancedBuildings.Values)
            {
                building.UA(_gameLogic, XUF.IA(building.ConfigId, configs));
            }

            // The stronghold is created last. JA passes on an empty base because NA returns 1 for
            // "stronghold" without reading CA, which would throw KeyNotFoundException before the
            // stronghold exists.
            if (wasPreset)
            {
                FF(new CreateBuildingOperation{ConfigId = "stronghold", Slot = "stronghold"});
            }
        }

        /// <summary>
        /// Calls ZA on every base and advanced building, active or not.
        /// </summary>
        public void AF()
        {
            foreach (BuildingState building in Buildings.Values)
            {
                building.ZA();
            }

            foreach (BuildingState building in _advancedBuildings.Values)
            {
                building.ZA();
            }
        }

        /// <summary>
        /// The checks run in order and the first failure is returned. Example: with
        /// BuildingsPerStrongholdLevel [1,2,3] and the stronghold at level 2, the limit is 2. With
        /// two such buildings already placed, the result is NeedsStrongholdUpgrade, or
        /// MaxBuildingsReached once the stronghold is at its MaxLevel.
        /// </summary>
        public OperationResult JA(string configId, string slot)
        {
            if (!HA(slot))
            {
                return OperationResult.SlotTaken;
            }

            // QA with requireActive true counts every building of this config in both
            // dictionaries.
            List<HZF> buildings = QA(configId, true);
            if (buildings.Count >= NA(configId))
            {
                if (CA.Level == CA.Config.MaxLevel)
                {
                    return OperationResult.MaxBuildingsReached;
                }

                return OperationResult.NeedsStrongholdUpgrade;
            }

            // GA counts the slots listed by YA and SA. Once that count reaches the IA limit,
            // another construction needs the MultipleConstructions modifier.
            if (GA >= IA && !_gameLogic.PA.JA(GameLogicModifier.MultipleConstructions))
            {
                return OperationResult.OtherConstructionOngoing;
            }

            // The last check is AA on the level-0 upgrade cost against the game logic, and its
            // result is returned unchanged.
            MPF config = XUF.IA(configId, _config.Buildings);
            OperationResult result = config.KA(0).AA(_gameLogic);
            return result;
        }

        /// <summary>
        /// Calls JA again, then requires the slot's type to match the config's SlotType. The new
        /// building is wired with UA and BF is called on it. It is then stored under the slot key,
        /// where JA has already required that no entry exists.
        /// </summary>
        public void FF(CreateBuildingOperation operation)
        {
            string configId = operation.ConfigId;
            string slot = operation.Slot;
            XUF.SA(JA(configId, slot), OperationResult.Ok, "BaseState.cs:92");

            MPF config = XUF.IA(configId, _config.Buildings);
            FZF slotConfig = XUF.IA(slot, _config.Slots);
            XUF.SA(slotConfig.Type, config.SlotType, "BaseState.cs:95");
            BuildingState building = FF(config, slot);
            building.UA(_gameLogic, config);
            building.BF();
            Buildings[slot] = building;
        }

        /// <summary>
        /// Chooses the BuildingState subclass by config id, and any other id gets a plain
        /// BuildingState. FF uses it for base buildings and OF for advanced ones.
        /// </summary>
        private BuildingState FF(MPF config, string slot)
        {
            switch (config.Id)
            {
                case "barracks": return new NPF(config, slot);
                case "forge": return new BAI(config, slot);
                case "trainingCamp": return new TrainingCampBuilding(config, slot);
                case "watchtower": return new WatchtowerState(config, slot);
                default: return new BuildingState(config, slot);
            }
        }

        /// <summary>
        /// Counts base slots only, not advanced buildings.
        /// </summary>
        public int EA
        {
            get { return Buildings.Count; }
        }

        /// <summary>
        /// Throws KeyNotFoundException until the stronghold has been created.
        /// </summary>
        public HZF CA
        {
            get { return Buildings["stronghold"]; }
        }

        /// <summary>
        /// Looks up the key "watchtower" in the slot-keyed dictionary and reads the stored base
        /// building, not the one IF would resolve.
        /// </summary>
        public bool RA
        {
            get { return Buildings.ContainsKey("watchtower") && Buildings["watchtower"].Level >= 1; }
        }

        /// <summary>
        /// WA returns null when Buildings has no entry for the slot.
        /// </summary>
        public bool HA(string slot)
        {
            return WA(slot, true) == null;
        }

        public int GA
        {
            get { return YA().Count + SA().Count; }
        }

        public List<string> YA()
        {
            List<string> buildingSlots = new List<string>();
            foreach(var kvp in Buildings)
            {
                var building = IF(kvp.Value);
                if (building.QA)
                    buildingSlots.Add(kvp.Key);
            }
            return buildingSlots;
        }

        public List<string> SA()
        {
            List<string> buildingSlots = new List<string>();
            foreach (var kvp in Buildings)
            {
                var building = IF(kvp.Value);
                if (building.DA)
                    buildingSlots.Add(kvp.Key);
            }
            return buildingSlots;
        }

        /// <summary>
        /// An inactive base building is replaced by the advanced building mapped to its slot. The
        /// lookup goes first through _slotToAdvancedBuildingId and then through _advancedBuildings,
        /// both via XUF.IA.
        /// </summary>
        private BuildingState IF(BuildingState building)
        {
            if (!building.Active)
            {
                string newBuildingId = XUF.IA(building.Slot, _slotToAdvancedBuildingId);
                return XUF.IA(newBuildingId, _advancedBuildings);
            }

            return building;
        }

        /// <summary>
        /// With requireActive false, it returns the stored base building even when that building is
        /// inactive.
        /// </summary>
        public HZF WA(string slot, bool requireActive)
        {
            BuildingState building;
            if (Buildings.TryGetValue(slot, out building))
            {
                return requireActive ? IF(building) : building;
            }

            return null;
        }

        /// <summary>
        /// Takes a config id, not a slot, because _advancedBuildings is keyed by config id.
        /// </summary>
        public HZF TA(string configId)
        {
            BuildingState building;
            return _advancedBuildings.TryGetValue(configId, out building) ? building as HZF : null;
        }

        /// <summary>
        /// True when every config with the advanced slot type has an active advanced building. It
        /// is also true when no config is advanced.
        /// </summary>
        public bool UA()
        {
            foreach (MPF buildingConfig in _config.Buildings.Values)
            {
                if (!buildingConfig.I)
                {
                    continue;
                }

                HZF advancedBuilding = TA(buildingConfig.Id);
                if (advancedBuilding == null || !advancedBuilding.Active)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Works like WA with requireActive true, except that the lookup goes through XUF.IA
        /// instead of TryGetValue.
        /// </summary>
        public HZF OA(string slot)
        {
            var building = XUF.IA(slot, Buildings);
            return IF(building);
        }

        /// <summary>
        /// Total capacity is the config's initial amount for the type plus AF(type) from each
        /// slot's resolved building. Example: an initial food capacity of 1000 with buildings
        /// adding 500 and 0 gives 1500. Types outside the switch start from 0.
        /// </summary>
        public int XA(ResourceType type)
        {
            if (type == ResourceType.None)
            {
                return 0;
            }

            int capacity = 0;
            switch (type)
            {
                case ResourceType.Food:
                    capacity = _config.InitialFoodStorageCapacity;
                    break;
                case ResourceType.Iron:
                    capacity = _config.InitialIronStorageCapacity;
                    break;
                case ResourceType.Recruits:
                    capacity = _config.InitialRecruitStorageCapacity;
                    break;
            }

            foreach (var building in Buildings.Values)
            {
                capacity += IF(building).AF(type);
            }

            return capacity;
        }

        /// <summary>
        /// True when the held amount has reached or passed XA for that type. Any other type returns
        /// false.
        /// </summary>
        public bool LA(ResourceType resourceType)
        {
            switch (resourceType)
            {
                case ResourceType.Food:
                    return _gameLogic.Food >= XA(resourceType);
                case ResourceType.Iron:
                    return _gameLogic.Iron >= XA(resourceType);
                case ResourceType.Recruits:
                    return _gameLogic.Recruits >= XA(resourceType);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Collects matching buildings from both dictionaries. With requireActive true every match
        /// is added; with false only active ones are.
        /// </summary>
        public List<HZF> QA(string configId, bool requireActive)
        {
            List<HZF> buildings = new List<HZF>();

            foreach (BuildingState building in Buildings.Values)
            {
                if (building.ConfigId == configId)
                {
                    if (requireActive || building.Active)
                    {
                        buildings.Add((HZF) building);
                    }
                }
            }

            foreach (BuildingState building in _advancedBuildings.Values)
            {
                if (building.ConfigId == configId)
                {
                    if (requireActive || building.Active)
                    {
                        buildings.Add((HZF) building);
                    }
                }
            }

            return buildings;
        }

        /// <summary>
        /// Returns the first watchtower QA finds, cast to UHI, or null when there is none.
        /// </summary>
        public UHI DA()
        {
            var watchtowers = QA("watchtower", false);
            if (watchtowers.Count > 0)
            {
                return (UHI) watchtowers[0];
            }

            return null;
        }

        /// <summary>
        /// The limit is 1 for the stronghold and for advanced configs. Otherwise it is
        /// BuildingsPerStrongholdLevel at the stronghold level minus one, so stronghold level 3
        /// reads index 2. The stronghold check comes first so that CA is not read before the
        /// stronghold exists.
        /// </summary>
        public int NA(string configId)
        {
            if (configId == "stronghold")
            {
                return 1;
            }

            MPF building = XUF.IA(configId, _config.Buildings);
            if (building.I)
            {
                return 1;
            }

            int count = building.BuildingsPerStrongholdLevel[CA.Level - 1];
            return count;
        }

        /// <summary>
        /// JF, EF and CF resolve the slot through IF, so actions on a converted slot reach its
        /// advanced building.
        /// </summary>
        public void JF(UpgradeBuildingOperation operation)
        {
            string slot = operation.Slot;
            IF(XUF.IA(slot, Buildings)).BF();
        }

        public void EF(SkipBuildingTimerOperation operation)
        {
            string slot = operation.Slot;
            IF(XUF.IA(slot, Buildings)).MF();
        }

        public OperationResult CF(CollectResourcesOperation operation)
        {
            string slot = operation.Slot;
            return IF(XUF.IA(slot, Buildings)).CF(false);
        }

        /// <summary>
        /// Both slot configs are looked up first. Then the slots must differ, the source must hold
        /// a building, and both slots must be small (FZF.I). Last, the target's level requirement
        /// must be met.
        /// </summary>
        public OperationResult PA(string sourceSlot, string targetSlot)
        {
            var sourceSlotConfig = XUF.IA(sourceSlot, _config.Slots);
            var targetSlotConfig = XUF.IA(targetSlot, _config.Slots);
            if (sourceSlot == targetSlot || !Buildings.ContainsKey(sourceSlot) ||
                !sourceSlotConfig.I || !targetSlotConfig.I)
            {
                return OperationResult.InvalidRelocateSlots;
            }

            if (!ZA(targetSlot))
            {
                return OperationResult.NeedsStrongholdUpgrade;
            }

            return OperationResult.Ok;
        }

        /// <summary>
        /// Compares against the stronghold's current level, so the stronghold must exist.
        /// </summary>
        public bool ZA(string targetSlot)
        {
            var targetSlotConfig = XUF.IA(targetSlot, _config.Slots);
            return targetSlotConfig.LevelRequirement <= CA.Level;
        }

        /// <summary>
        /// Swaps the building id each slot shows by writing only _slotMapping; the Buildings keys
        /// do not move. Example: with no mappings, slots a and b show a and b, so a maps to b and b
        /// to a. A second swap reads b and a back, and HF removes both entries.
        /// </summary>
        public OperationResult RF(RelocateBuildingOperation operation)
        {
            XUF.GA(PA(operation.SourceSlot, operation.TargetSlot) == OperationResult.Ok, "BaseState.cs:302");
            string sourceBuildingId = VA(operation.SourceSlot);
            string targetBuildingId = VA(operation.TargetSlot);

            HF(operation.SourceSlot, targetBuildingId);
            HF(operation.TargetSlot, sourceBuildingId);

            _gameLogic.XI(new BuildingUpdatedEvent(operation.SourceSlot, true));
            _gameLogic.XI(new BuildingUpdatedEvent(operation.TargetSlot, true));

            return OperationResult.Ok;
        }

        /// <summary>
        /// Keeps _slotMapping minimal by removing a mapping to the slot's own id instead of storing
        /// it.
        /// </summary>
        private void HF(string sourceSlot, string targetId)
        {
            if (sourceSlot == targetId && _slotMapping.ContainsKey(sourceSlot))
            {
                _slotMapping.Remove(sourceSlot);
            }

            if (sourceSlot != targetId)
            {
                _slotMapping[sourceSlot] = targetId;
            }
        }

        public string VA(string slot)
        {
            string mapped;
            return _slotMapping.TryGetValue(slot, out mapped) ? mapped : slot;
        }

        /// <summary>
        /// Calls II on every base and advanced building.
        /// </summary>
        public void GF()
        {
            foreach (var building in Buildings.Values)
            {
                building.II();
            }

            foreach (var building in _advancedBuildings.Values)
            {
                building.II();
            }
        }

        /// <summary>
        /// Removes the slot's base building. If a building was converted onto the slot, its
        /// advanced building and its mapping are removed as well.
        /// </summary>
        public void YF(string slot)
        {
            Buildings.Remove(slot);
            if (_slotToAdvancedBuildingId.ContainsKey(slot))
            {
                _advancedBuildings.Remove(_slotToAdvancedBuildingId[slot]);
                _slotToAdvancedBuildingId.Remove(slot);
            }

            _gameLogic.XI(new BuildingUpdatedEvent(slot, false));
        }

        /// <summary>
        /// SF and WF call JI and EI on the resolved building, so on a converted slot they act on
        /// its advanced building.
        /// </summary>
        public void SF(string slot)
        {
            IF(Buildings[slot]).JI();
            _gameLogic.XI(new BuildingUpdatedEvent(slot, false));
        }

        public void WF(string slot)
        {
            IF(Buildings[slot]).EI();
            _gameLogic.XI(new BuildingUpdatedEvent(slot, false));
        }

        /// <summary>
        /// Requires _gameLogic.GF.AA() to be at least 1 before FI is called.
        /// </summary>
        public void TF()
        {
            XUF.GA(_gameLogic.GF.AA() >= 1, "BaseState.cs:367");
            _gameLogic.FI();
        }

        /// <summary>
        /// Barracks operations go to the advanced building stored under the config id "barracks".
        /// The cast relies on FF creating an NPF for that id.
        /// </summary>
        public void UF(ABF operation)
        {
            NPF casaCuartelosSage = (NPF) XUF.IA("barracks", _advancedBuildings);
            casaCuartelosSage.NF(operation);
        }

        /// <summary>
        /// The first failure is returned. An existing active advanced building of this config
        /// blocks the conversion. The level-0 cost is checked only when none exists yet, so an
        /// inactive one left by XF is reused without that check. Then the slot's building must pass
        /// KF(true) and reach ConvertToAdvancedBuildingLevelRequired.
        /// </summary>
        public OperationResult BA(string configId, string targetSlot)
        {
            MPF config = XUF.IA(configId, _config.Buildings);
            BuildingState advancedBuilding;
            if (_advancedBuildings.TryGetValue(configId, out advancedBuilding) && advancedBuilding.Active)
            {
                return OperationResult.AdvancedBuildingAlreadyExists;
            }

            if (advancedBuilding == null)
            {
                OperationResult result = config.KA(0).AA(_gameLogic);
                if (result != OperationResult.Ok)
                {
                    return result;
                }
            }

            BuildingState building = XUF.IA(targetSlot, Buildings);
            var result1 = building.KF(true);
            if (result1 != OperationResult.Ok)
            {
                return result1;
            }

            if (building.Level < _config.ConvertToAdvancedBuildingLevelRequired)
            {
                return OperationResult.NeedsBuildingUpgrade;
            }

            return OperationResult.Ok;
        }

        /// <summary>
        /// Runs in this order: BA check, KI on the base building, creation and registration of the
        /// advanced building if absent, PF with the slot, mapping, UA wiring, the level-0 FA charge
        /// only for a new building, LF, then AI.
        /// </summary>
        public void OF(ConvertToAdvancedBuildingOperation operation)
        {
            string slot = operation.Slot;
            string advancedBuildingId = operation.AdvancedBuildingId;

            XUF.SA(BA(advancedBuildingId, slot), OperationResult.Ok, "BaseState.cs:404");

            BuildingState oldBuilding = XUF.IA(slot, Buildings);
            oldBuilding.KI();

            MPF config = XUF.IA(advancedBuildingId, _config.Buildings);

            BuildingState advancedBuilding;
            bool isNewAdvancedBuilding = false;
            if (!_advancedBuildings.TryGetValue(advancedBuildingId, out advancedBuilding))
            {
                isNewAdvancedBuilding = true;
                advancedBuilding = FF(config, oldBuilding.Slot);
                _advancedBuildings.Add(advancedBuildingId, advancedBuilding);
            }

            advancedBuilding.PF(oldBuilding.Slot);
            // Dictionary.Add throws ArgumentException if this slot already has a mapping.
            _slotToAdvancedBuildingId.Add(oldBuilding.Slot, advancedBuildingId);
            advancedBuilding.UA(_gameLogic, config);

            if (isNewAdvancedBuilding)
            {
                config.KA(0).FA(_gameLogic);
            }

            // Runs after the mapping exists, so XA is computed with the conversion in place for
            // the old building's storage type.
            LF(oldBuilding.Config.StorageType);

            advancedBuilding.AI(isNewAdvancedBuilding);
        }

        /// <summary>
        /// The slot must have a mapping. The result is KF(false) from its advanced building.
        /// </summary>
        public OperationResult MA(string targetSlot)
        {
            string oldBuildingId = XUF.IA(targetSlot, _slotToAdvancedBuildingId);
            BuildingState advancedBuilding = XUF.IA(oldBuildingId, _advancedBuildings);
            return advancedBuilding.KF(false);
        }

        /// <summary>
        /// Calls KI on the advanced building, removes the slot mapping, then calls AI(false) on the
        /// base building. The advanced building stays in _advancedBuildings for a later conversion
        /// to reuse.
        /// </summary>
        public void XF(ConvertFromAdvancedBuildingOperation operation)
        {
            string slot = operation.Slot;
            XUF.SA(MA(slot), OperationResult.Ok, "BaseState.cs:441");

            string advancedBuildingId = XUF.IA(slot, _slotToAdvancedBuildingId);
            BuildingState advancedBuilding = XUF.IA(advancedBuildingId, _advancedBuildings);
            advancedBuilding.KI();
            _slotToAdvancedBuildingId.Remove(slot);

            BuildingState building = XUF.IA(slot, Buildings);
            building.AI(false);
        }

        /// <summary>
        /// For the given type, any amount held above XA is passed with true to ZF, VF or BF.
        /// Example: 1200 food against a capacity of 1000 passes 200 to ZF. Other types do nothing.
        /// </summary>
        private void LF(ResourceType storageType)
        {
            switch (storageType)
            {
                case ResourceType.Food:
                    int currentFood = _gameLogic.Food;
                    int maxStorage = XA(ResourceType.Food);
                    if (currentFood > maxStorage)
                    {
                        _gameLogic.ZF(currentFood - maxStorage, true);
                    }
                    break;
                case ResourceType.Iron:
                    int currentIron = _gameLogic.Iron;
                    int maxStorage1 = XA(ResourceType.Iron);
                    if (currentIron > maxStorage1)
                    {
                        _gameLogic.VF(currentIron - maxStorage1, true);
                    }
                    break;
                case ResourceType.Recruits:
                    int currentRecruits = _gameLogic.Recruits;
                    int maxStorage2 = XA(ResourceType.Recruits);
                    if (currentRecruits > maxStorage2)
                    {
                        _gameLogic.BF(currentRecruits - maxStorage2, true);
                    }
                    break;
            }
        }
    }
}
