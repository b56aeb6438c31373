using System;
using System.Collections.Generic;
using Support;
using GameLogicSupport.Json;

#pragma warning disable 162
namespace GameLogic
{
    using MissionGoal = GameLogic.Missions.MissionGoal;

    /// <summary>
    /// Mission configuration read from JSON; FinalizeConfig must run before any state reads
    /// RareWantedMissions or NonRareWantedMissions, since neither is serialized.
    /// </summary>
    public sealed class oldtype_MissionsConfig
    {
        [Json]
        [KeyField("id")]
        public Support.IndexedDictionary<string, oldtype_WantedMissionTrack> MissionTracks;
        [Json]
        [KeyField("id")]
        public Support.IndexedDictionary<string, oldtype_WantedMission> WantedMissions;

        [Json]
        public List<oldtype_LootTier> WantedMissionLootTiers;

        [Json]
        public int RareWantedMissionCooldownMin;
        [Json]
        public int RareWantedMissionCooldownMax;

        [Json]
        public int RareWantedMissionInitialCooldown;

        [Json]
        public int SkipCooldownFullCost;
        [Json]
        public int MaxSkips;
        [Json]
        public int WantedPauseDuration;
        [Json]
        public oldtype_TimedResourceConfig SkipsResourceConfig;

        public Support.IndexedDictionary<string, oldtype_WantedMission> RareWantedMissions;
        public Support.IndexedDictionary<string, oldtype_WantedMission> NonRareWantedMissions;

        public void FinalizeConfig() 
        {
            // Rebuilt on every call, so FinalizeConfig can run again after WantedMissions changes
            // without leaving stale entries.
            NonRareWantedMissions = new Support.IndexedDictionary<string, oldtype_WantedMission>();
            RareWantedMissions = new Support.IndexedDictionary<string, oldtype_WantedMission>();

            // Keys keep the order of WantedMissions, so the position of a non-rare mission here is
            // the slot index used by the wanted mission state.
            foreach (var kv in WantedMissions.Keys)
            {
                if (WantedMissions[kv].Rare)
                {
                    RareWantedMissions[kv] = WantedMissions[kv];
                }
                else
                {
                    NonRareWantedMissions[kv] = WantedMissions[kv];
                }
            }
        }
    }

    public sealed class oldtype_WantedMissionTrack
    {
        [Json]
        public string Id;
        [Json]
        public List<oldtype_MissionDefinition> Missions;
    }

    public sealed class oldtype_WantedMission
    {
        [Json]
        public oldtype_MissionDefinition Mission;

        [Json]
        public int CooldownDuration;

        [Json]
        public int LootTier;

        [Json]
        public bool Rare;

        /// <summary>
        /// Reads and writes go through Mission, so Mission must be assigned before Id is set during
        /// deserialization.
        /// </summary>
        [Json]
        public string Id
        {
            set
            {
                Mission.Id = value;
            }

            get
            {
                return Mission.Id;
            }

        }
    }

    public sealed class oldtype_MissionDefinition
    {
        [Json]
        public string Id;

        [Json]
        public string Icon;

        [Json(Optional = true)]
        public int RequiredStrongholdLevel;

        [Json]
        public MissionGoal Goal;
        [Json(Optional = true)]
        public string GoalSubject;
        [Json]
        public int GoalAmount;

        [Json(Optional = true)]
        public int FoodReward;
        [Json(Optional = true)]
        public int IronReward;

        [Json(Optional = true)]
        public int GemReward;

        [Json(Optional = true)]
        public string RewardItemId;

        [Json(Optional = true)]
        public int RewardItemAmount;
    }

    /// <summary>
    /// Per-player mission state; Initialize must be called after loading or creation before any
    /// other member is used, because the config is reached through the stored player.
    /// </summary>
    public sealed class oldtype_MissionsState : oldtype_PlayerState
    {
        private Dictionary<string, oldtype_MissionTrack> _missionTracks;

        private Support.IndexedDictionary<string, oldtype_WantedMissionState> _wantedMissions;

        [Json]
        private int _rareWantedMissionCooldown;

        [Json]
        private oldtype_ConsumableState _wantedSkips;

        private oldtype_WantedPlayer _player;

        private oldtype_MissionsConfig Config
        {
            get
            {
                return _player.Config.Missions;
            }
        }

        [Json]
        public Dictionary<string, oldtype_MissionTrack> MissionTracks
        {
            get
            {
                return _missionTracks;
            }
            private set
            {
                _missionTracks = value;
            }
        }

        [Json]
        [KeyField("id")]
        public Support.IndexedDictionary<string, oldtype_WantedMissionState> WantedMissions
        {
            get
            {
                return _wantedMissions;
            }
            private set
            {
                _wantedMissions = value;
            }
        }

        public oldtype_IConsumableState WantedSkips
        {
            get
            {
                return _wantedSkips;
            }
        }

        public void Initialize(oldtype_WantedPlayer player, bool creation)
        {
            _player = player;

            var missions = player.Config.Missions;

            // On creation, one wanted slot is made per non-rare mission, in config order; rare
            // missions only enter through rotation.
            if (creation)
            {
                MissionTracks = new Dictionary<string, oldtype_MissionTrack>();
                foreach (var definitionTrack in missions.MissionTracks.Values)
                {
                    oldtype_MissionTrack missionTrack = new oldtype_MissionTrack();
                    missionTrack.Initialize(definitionTrack.Id, player);
                    MissionTracks.Add(definitionTrack.Id, missionTrack);
                }

                WantedMissions = new Support.IndexedDictionary<string, oldtype_WantedMissionState>();
                for (var w = 0; w < missions.NonRareWantedMissions.Count; w++)
                {
                    var wantedMissionConfig = missions.NonRareWantedMissions.GetAt(w).Value;

                    oldtype_WantedMissionState wantedMission = new oldtype_WantedMissionState();
                    wantedMission.Initialize(w, wantedMissionConfig.Id, player);
                    WantedMissions.Add(wantedMissionConfig.Id, wantedMission);
                }
                
                _rareWantedMissionCooldown = missions.RareWantedMissionInitialCooldown;

                _wantedSkips = new oldtype_ConsumableState();
            }
            else
            {
                foreach (var mt in MissionTracks.Values)
                {
                    mt.Initialize(_player);
                }

                foreach (var wm in WantedMissions.Values)
                {
                    wm.Initialize(_player);
                }
            }

            // Runs in both branches, so on load the skip state comes from JSON and is only
            // re-bound to the player and config.
            _wantedSkips.Initialize(TimedResourceType.WantedMissionsSkips, _player, missions.SkipsResourceConfig, creation);
        }

        private int GetRareWantedMissionCooldown()
        {
            // Bounds are passed straight to the player's random source; whether the max is
            // inclusive depends on that source.
            return _player.Random.Range(Config.RareWantedMissionCooldownMin, Config.RareWantedMissionCooldownMax);
        }

        /// <summary>
        /// Counts only track missions that are completed and waiting for collection, not every
        /// active one.
        /// </summary>
        public int ActiveMissionCount
        {
            get
            {
                var count = 0;
                foreach (oldtype_MissionTrack missionTrackState in MissionTracks.Values)
                {
                    oldtype_Mission activeMission = missionTrackState.ActiveMission;
                    if (activeMission != null && activeMission.Completed)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public IList<oldtype_IMissionInfo> GetMissions()
        {
            List<oldtype_IMissionInfo> missionsInfo = new List<oldtype_IMissionInfo>();

            foreach (oldtype_MissionTrack missionTrackState in MissionTracks.Values)
            {
                oldtype_Mission activeMission = missionTrackState.ActiveMission;
                if (activeMission != null)
                {
                    missionsInfo.Add(activeMission);
                }
            }

            return missionsInfo;
        }

        public IList<oldtype_IWantedMissionInfo> GetWantedMissions()
        {
            List<oldtype_IWantedMissionInfo> missionsInfo = new List<oldtype_IWantedMissionInfo>();

            foreach (oldtype_IWantedMissionInfo wantedMissionState in WantedMissions.Values)
            {
                missionsInfo.Add(wantedMissionState);
            }

            return missionsInfo;
        }

        public OperationResult CanCollectReward(string trackId)
        {
            oldtype_MissionTrack mt = Fabric.GetValue(trackId, MissionTracks);
            oldtype_Mission am = mt.ActiveMission;
            var completed = am != null && am.Completed;
            if (!completed)
            {
                return OperationResult.ItemUnavailable;
            }

            var mission = am.Definition;
            // Resource rewards that would exceed storage block collection outright instead of
            // being clipped; gem and item rewards are not checked.
            if (_player.Food + mission.FoodReward > _player.VillageState.MaxFood ||
                _player.Iron + mission.IronReward > _player.VillageState.MaxIron)
            {
                return OperationResult.OutOfStorage;
            }

            return OperationResult.Ok;
        }

        public void CollectReward(oldtype_SMissionRequest request)
        {
            string trackId = request.TrackId;

            Fabric.Assert(CanCollectReward(trackId), OperationResult.Ok, "MissionsState.cs:128");

            oldtype_MissionTrack mt = Fabric.GetValue(trackId, MissionTracks);

            // MoveNext runs after the rewards are granted, so the definition read here is still
            // the one just completed.
            oldtype_MissionDefinition mission = mt.ActiveMission.Definition;
            _player.AddFood(mission.FoodReward, false);
            _player.AddIron(mission.IronReward, false);
            _player.AddGems(mission.GemReward);
            if (!string.IsNullOrEmpty(mission.RewardItemId))
            {
                _player.AddItem(mission.RewardItemId, mission.RewardItemAmount);
            }
            mt.MoveNext();

            _player.RegisterProgressEvent(new oldtype_SMissionEvent());
        }

        public void PauseTitanMissions()
        {
            foreach (oldtype_WantedMissionState wantedMission in WantedMissions.Values)
            {
                if (wantedMission.WantedMissionDefinition.Mission.Goal == MissionGoal.KillTitans)
                {
                    wantedMission.PauseMission();
                }
            }
        }

        public void CollectWantedMissionReward(oldtype_SWantedMissionRequest request)
        {
            WantedMissions[request.Id].CollectReward();

            OnWantedMissionCompleted();

            _player.RegisterProgressEvent(new oldtype_SMissionEvent());
        }

        public void SkipMissionCooldown(oldtype_SSkipWantedMissionCooldownRequest request)
        {
            Fabric.Assert(_wantedSkips.GetCurrent() >= 1, "MissionsState.cs:162");
            
            // The asserted minimum of one is consumed by passing -1.
            _wantedSkips.Consume(-1);
            WantedMissions[request.Id].SkipCooldown();

            OnWantedMissionCompleted();
        }

        /// <summary>
        /// MissionTracks is null until Initialize has run, so progress events before that are
        /// ignored.
        /// </summary>
        public void Update(oldtype_SGameProgressEvent progressEvent)
        {
            if (MissionTracks == null)
            {
                return;
            }

            bool registeredProgress = false;

            // A new building can satisfy a stronghold level requirement, so tracks with no active
            // mission try to start their next one first.
            if (progressEvent is oldtype_SVillageBuiltEvent)
            {
                foreach (var t in MissionTracks.Values)
                {
                    if (t.ActiveMission == null)
                    {
                        registeredProgress |= t.Initialize(_player);
                    }
                }
            }

            foreach (var t in MissionTracks.Values)
            {
                oldtype_Mission am = t.ActiveMission;
                if (am != null)
                {
                    var completedPre = am.Completed;
                    am.Update(progressEvent);
                    // Progress is reported only on the transition from incomplete to complete, so
                    // repeated events on a finished mission raise no extra event.
                    registeredProgress |= !completedPre && am.Completed;
                }
            }

            foreach (var t in WantedMissions.Values)
            {
                oldtype_Mission activeMission = t.ActiveMission;
                // A paused wanted mission ignores progress until its pause timer has finished.
                if (activeMission != null && t.MissionPausedTimer.Finished)
                {
                    var completedPre = activeMission.Completed;
                    activeMission.Update(progressEvent);
                    registeredProgress |= !completedPre && activeMission.Completed;
                }
            }

            if (registeredProgress)
            {
                _player.RegisterProgressEvent(new oldtype_SMissionEvent());
            }
        }

        public void OnWantedMissionCompleted()
        {
            // Completing or skipping a wanted mission resets the skip resource before slots are
            // rotated.
            _wantedSkips.Reset();

            // Each wanted slot is refreshed only once its cooldown has been set and has run out;
            // slots that are still running, or were never put on cooldown, keep their current
            // mission.
            for (var wmi = 0; wmi < WantedMissions.Count; wmi++)
            {
                oldtype_WantedMissionState wanted = WantedMissions.GetAt(wmi).Value;
                if (!wanted.CooldownTimer.Active || !wanted.CooldownTimer.Finished)
                {
                    continue;
                }

                // The default replacement is the non-rare mission configured for this same
                // position, so slot i rotates back to the i-th non-rare definition unless a rare
                // one replaces it below.
                string newMissionId = Config.NonRareWantedMissions.GetAt(wmi).Key;
                // Only completing a non-rare slot counts down toward the next rare pick, and the
                // counter never goes below zero from here.
                if (!wanted.WantedMissionDefinition.Rare && _rareWantedMissionCooldown > 0)
                {
                    _rareWantedMissionCooldown--;
                }

                // A zero counter triggers a rare pick and immediately rolls a fresh cooldown, even
                // when no rare mission is left to place.
                if (_rareWantedMissionCooldown == 0)
                {
                    _rareWantedMissionCooldown = GetRareWantedMissionCooldown();

                    //Fetch non-duplicated rare missions
                    List<string> rareMissions = new List<string>();
                    // Rare missions already occupying a slot are excluded so the same key never
                    // appears twice in the dictionary; if every rare one is in use, the slot falls
                    // back to its non-rare default.
                    foreach (var mId in Config.RareWantedMissions.Keys)
                    {
                        if (!WantedMissions.ContainsKey(mId))
                        {
                            rareMissions.Add(mId);
                        }
                    }

                    if (rareMissions.Count > 0)
                    {
                        int pick = _player.Random.Range(rareMissions.Count);
                        newMissionId = rareMissions[pick];
                    }
                }

                // Change the mission definition, taking care of:
                // - preserving the index of the new mission
                // - setting the new Id to the appropriate ChangeKey
                // - Initializing its subsystems from its respective definitions

                WantedMissions.ChangeKey(wanted.Id, newMissionId);
                // Re-initializing with the slot index keeps the index tied to the position in the
                // dictionary, which CollectReward later uses to look up the cooldown duration.
                wanted.Initialize(wmi, newMissionId, _player);
            }
        }
    }

    /// <summary>
    /// One linear chain of missions; Index moves forward only and ActiveMission becomes null once
    /// it passes the last definition.
    /// </summary>
    public sealed class oldtype_MissionTrack
    {
        private oldtype_WantedPlayer _player;

        private string _id;
        private int _index;
        private oldtype_Mission _activeMission;

        /// <summary>
        /// The Mission Track holds a reference to the current active mission.
        /// </summary>
        [Json(Optional = true)]
        public oldtype_Mission ActiveMission
        {
            get
            {
                return _activeMission;
            }
            private set
            {
                _activeMission = value;
            }
        }

        [Json]
        public string Id
        {
            get
            {
                return _id;
            }
            private set
            {
                _id = value;
            }
        }

        /// <summary>
        /// The mission track holds an index that goes from 0 up to the track definition size 
        /// </summary>
        [Json]
        public int Index
        {
            get
            {
                return _index;
            }

            private set
            {
                _index = value;
            }
        }

        public bool Initialize(string missionId, oldtype_WantedPlayer player)
        {
            Id = missionId;
            return Initialize(player);
        }

        /// <summary>
        /// Returns true only when a new mission object is created; a stronghold level below the
        /// requirement leaves ActiveMission unchanged and returns false.
        /// </summary>
        public bool Initialize(oldtype_WantedPlayer player)
        {
            _player = player;

            List<oldtype_MissionDefinition> missions = player.Config.Missions.MissionTracks[Id].Missions;

            if (Index >= missions.Count)
            {
                ActiveMission = null;
                return false;
            }

            oldtype_MissionDefinition definition = missions[Index];

            if (player.VillageState.Stronghold.Level < definition.RequiredStrongholdLevel)
            {
                return false;
            }

            var newMission = ActiveMission == null;
            if (newMission)
            {
                ActiveMission = new oldtype_Mission();
            }
            ActiveMission.Initialize(player, Id, definition);
            return newMission;
        }

        /// <summary>
        /// Clears the active mission first so Initialize creates a fresh one with a zero count
        /// instead of reusing the finished count.
        /// </summary>
        public void MoveNext()
        {
            ActiveMission = null;
            Index++;

            Initialize(_player);
        }
    }

    public sealed class oldtype_WantedMissionState : oldtype_IWantedMissionInfo
    {
        private oldtype_WantedPlayer _player;

        private string _id;
        private int _index;
        private oldtype_Timer _cooldownTimer;
        private oldtype_Timer _missionPausedTimer;
        private oldtype_Mission _activeMission;

        [Json]
        public string Id
        {
            get
            {
                return _id;
            }
            private set
            {
                _id = value;
            }
        }

        [Json]
        public int Index
        {
            get
            {
                return _index;
            }
            private set
            {
                _index = value;
            }
        }

        [Json]
        public oldtype_Timer CooldownTimer
        {
            get
            {
                return _cooldownTimer;
            }
            private set
            {
                _cooldownTimer = value;
            }
        }

        [Json]
        public oldtype_Timer MissionPausedTimer
        {
            get
            {
                return _missionPausedTimer;
            }
            private set
            {
                _missionPausedTimer = value;
            }
        }

        [Json(Optional = true)]
        public oldtype_Mission ActiveMission
        {
            get
            {
                return _activeMission;
            }
            private set
            {
                _activeMission = value;
            }
        }

        /// <summary>
        /// Interface Delegate for Cooldown Timer
        /// </summary>
        public IGameTimer Timer
        {
            get
            {
                return CooldownTimer;
            }
        }

        /// <summary>
        /// Interface Delegate for MissionPausedTimer
        /// </summary>
        public IGameTimer MissionPausedTime
        {
            get
            {
                return MissionPausedTimer;
            }
        }

        /// <summary>
        /// Interface Delegate for Active Mission
        /// </summary>
        public oldtype_IMissionInfo Mission
        {
            get
            {
                return ActiveMission;
            }
        }

        public oldtype_WantedMission WantedMissionDefinition
        {
            get
            {
                return _player.Config.Missions.WantedMissions[Id];
            }
        }

        public void Initialize(int index, string id, oldtype_WantedPlayer player)
        {
            Index = index;
            Id = id;

            CooldownTimer = new oldtype_Timer();
            MissionPausedTimer = new oldtype_Timer();
            Initialize(player);
        }

        /// <summary>
        /// The wanted mission is only defined after the cooldown is over
        /// </summary>
        public void Initialize(oldtype_WantedPlayer player)
        {
            _player = player;

            CooldownTimer.Initialize(player);
            MissionPausedTimer.Initialize(player);

            // Restart the wanted mission, if available
            if (!CooldownTimer.Finished)
            {
                return;
            }

            if (ActiveMission == null)
            {
                ActiveMission = new oldtype_Mission();
            }
            // An existing mission object is reused, so its saved count survives loading.
            ActiveMission.Initialize(player, Id, WantedMissionDefinition.Mission);
        }

        public void CollectReward()
        {
            Fabric.Assert(ActiveMission != null && ActiveMission.Completed, "MissionsState.cs:328");

            _player.RegisterProgressEvent(new oldtype_SLootGrantedEvent(_player.LootTiers.GenerateLoot(WantedMissionDefinition.LootTier)));
            ActiveMission = null;

            int index = Index;
            // The cooldown comes from the non-rare mission at this slot's index, even when the
            // slot currently holds a rare mission.
            int cooldownDuration = _player.Config.Missions.NonRareWantedMissions.GetAt(index).Value.CooldownDuration;
            CooldownTimer.Set(cooldownDuration, _player.Config.Missions.SkipCooldownFullCost, 0L);
        }

        public void SkipCooldown()
        {
            Fabric.Assert(CooldownTimer.CanSkip, "MissionsState.cs:339");

            CooldownTimer.Skip();
        }

        public void PauseMission()
        {
            // Pause uses a cost of zero for the timer's second argument, the value CollectReward
            // uses as the skip cost.
            MissionPausedTimer.Set(_player.Config.Missions.WantedPauseDuration, 0, 0L);

            _player.RegisterProgressEvent(new oldtype_SMissionEvent());
        }
    }

    public sealed class oldtype_Mission : oldtype_IMissionInfo
    {
        private oldtype_WantedPlayer _player;

        
        [Json]
        private int _currentAmount;

        private string _trackId;
        private oldtype_MissionDefinition _definition;

        public string TrackId
        {
            get
            {
                return _trackId;
            }
            private set
            {
                _trackId = value;
            }
        }

        public oldtype_MissionDefinition Definition
        {
            get
            {
                return _definition;
            }
            private set
            {
                _definition = value;
            }
        }

        public void Initialize(oldtype_WantedPlayer player, string trackId, oldtype_MissionDefinition definition)
        {
            TrackId = trackId;
            _player = player;
            Definition = definition;

            CheckGoal();
        }

        /// <summary>
        /// Capped at Total for display; Completed compares the raw count, which may be higher.
        /// </summary>
        public int Amount
        {
            get
            {
                return Math.Min(_currentAmount, Total);
            }
        }

        public int Total
        {
            get
            {
                return Definition.GoalAmount;
            }
        }

        public bool Completed
        {
            get
            {
                return _currentAmount >= Total;
            }
        }

        public int TotalRewards
        {
            get
            {
                // Gems count one thousand times food or iron; for example 100 food, 50 iron and 2
                // gems total 2150.
                return Definition.FoodReward + Definition.IronReward + (Definition.GemReward * 1000);
            }
        }

        private void CheckGoal()
        {
            switch (Definition.Goal)
            {
                case MissionGoal.ConstructBuildings:
                    {
                        int currentAmount = 0;
                        foreach (var requirement in _player.VillageState.GetBuildings(Definition.GoalSubject, true))
                        {
                            if (requirement.Level > 0)
                            {
                                currentAmount++;
                            }
                        }

                        _currentAmount = currentAmount;
                        break;
                    }
                // Keeps the highest level seen, never lowering the previous count even if
                // buildings are removed.
                case MissionGoal.UpgradeBuilding:
                    {
                        int currentAmount = _currentAmount;
                        foreach (var reqBuilding in _player.VillageState.GetBuildings(Definition.GoalSubject, true))
                        {
                            currentAmount = Math.Max(currentAmount, reqBuilding.Level);
                        }

                        _currentAmount = currentAmount;
                        break;
                    }
                case MissionGoal.LevelUpHero:
                    {
                        int currentAmount = _currentAmount;
                        foreach (var reqHero in _player.HeroesState.OwnedIdToHeroDefinitions.Values)
                        {
                            var reqHero_def = Fabric.GetValue(reqHero.HeroDefinition.Id, _player.Config.Battle.Heroes);
                            if (reqHero_def.IsTrainer)
                            {
                                continue;
                            }
                            currentAmount = Math.Max(currentAmount, reqHero.HeroDefinition.Level);
                        }

                        _currentAmount = currentAmount;
                        break;
                    }
                case MissionGoal.AscendHero:
                    {
                        int currentAmount = _currentAmount;
                        foreach (var reqHero in _player.HeroesState.OwnedIdToHeroDefinitions.Values)
                        {
                            var reqHero_def = Fabric.GetValue(reqHero.HeroDefinition.Id, _player.Config.Battle.Heroes);
                            if (reqHero_def.IsTrainer)
                            {
                                continue;
                            }
                            currentAmount = Math.Max(currentAmount, reqHero.HeroDefinition.AscensionLevel);
                        }

                        _currentAmount = currentAmount;
                        break;
                    }
            }
        }

        public void Update(oldtype_SGameProgressEvent progressEvent)
        {
            var ev_VeryGeneric_0 = progressEvent as oldtype_SBattleProgressEvent;
            var ev_VeryGeneric_1 = progressEvent as oldtype_SBattleProgressHeroesEvent;
            var ev_VeryGeneric_2 = progressEvent as oldtype_SBattleProgressVillageEvent;
            var ev_VeryGeneric_3 = progressEvent as oldtype_SUpgradeEnemyKillProgress;


            switch (Definition.Goal)
            {
                case MissionGoal.ConstructBuildings:
                case MissionGoal.UpgradeBuilding:
                    {
                        if (progressEvent is oldtype_SVillageBuiltEvent)
                        {
                            CheckGoal();
                        }
                        break;
                    }
                case MissionGoal.CollectResource:
                case MissionGoal.AccumulateResource:
                case MissionGoal.SpendResource:
                    {
                        oldtype_SResourceEvent resourceEvent = progressEvent as oldtype_SResourceEvent;
                        if (resourceEvent == null || resourceEvent.Resource.ToString() != Definition.GoalSubject)
                        {
                            break;
                        }

                        int amount = resourceEvent.Amount;
                        switch (Definition.Goal)
                        {
                            case MissionGoal.CollectResource:
                                // Collection counts only amounts flagged as coming from
                                // accumulation.
                                if (resourceEvent.IsFromAccumulation)
                                {
                                    _currentAmount += amount;
                                }
                                break;
                            case MissionGoal.AccumulateResource:
                                _currentAmount += Math.Max(0, amount);
                                break;
                            case MissionGoal.SpendResource:
                                // Spending arrives as a negative amount; -30 adds 30, while gains
                                // add nothing.
                                _currentAmount += Math.Max(0, -amount);
                                break;
                        }
                        break;
                    }
                case MissionGoal.TrainHeroes:
                    {
                        if (progressEvent is oldtype_STrainHeroesEvent)
                        {
                            _currentAmount += progressEvent.Amount;
                        }
                        break;
                    }
                case MissionGoal.LevelUpHero:
                case MissionGoal.AscendHero:
                    {
                        if (progressEvent is oldtype_SLevelUpHeroEvent)
                        {
                            CheckGoal();
                        }
                        break;
                    }
                case MissionGoal.CraftBattleItems:
                    {
                        if (progressEvent is oldtype_SCraftBattleItemEvent)
                        {
                            _currentAmount += progressEvent.Amount;
                        }
                        break;
                    }
                case MissionGoal.UseBattleItems:
                    {
                        if (progressEvent is oldtype_SUseBattleItemEvent)
                        {
                            _currentAmount += progressEvent.Amount;
                        }
                        break;
                    }
                case MissionGoal.CollectItemsFromBattles:
                    {
                        if (ev_VeryGeneric_0 != null)
                        {
                            _currentAmount += ev_VeryGeneric_0.ItemCollectedProgress;
                        }
                        if (ev_VeryGeneric_1 != null)
                        {
                            _currentAmount += ev_VeryGeneric_1.ItemCollectedProgress;
                        }
                        break;
                    }
                case MissionGoal.PlayPveBattles:
                    {
                        if (progressEvent is oldtype_SBattleStartedEvent)
                        {
                            _currentAmount++;
                        }
                        // A cancelled battle also adds one, so a started and then cancelled battle
                        // counts twice.
                        if (progressEvent is oldtype_SBattleCancelledEvent)
                        {
                            _currentAmount++;
                        }
                        break;
                    }

                case MissionGoal.WinPveBattles:
                case MissionGoal.WinConsecutivePveBattles:
                    {
                        if (ev_VeryGeneric_0 != null)
                        {
                            if (ev_VeryGeneric_0.Victory)
                            {
                                _currentAmount++;
                            }
                            else if (Definition.Goal == MissionGoal.WinConsecutivePveBattles)
                            {
                                // A loss resets a consecutive-win goal to zero; plain win goals
                                // ignore losses.
                                _currentAmount = 0;
                            }
                        }

                        if (ev_VeryGeneric_1 != null)
                        {
                            if (ev_VeryGeneric_1.Victory)
                            {
                                _currentAmount++;
                            }
                            else if (Definition.Goal == MissionGoal.WinConsecutivePveBattles)
                            {
                                _currentAmount = 0;
                            }
                        }

                        break;
                    }
                case MissionGoal.KillPveEnemies:
                    {
                        Dictionary<GameLogic.Battle.ElementType, int> battleKills;
                        if (ev_VeryGeneric_0 != null)
                        {
                            battleKills = ev_VeryGeneric_0.EnemiesKilled;
                        }
                        else if (ev_VeryGeneric_1 != null)
                        {
                            battleKills = ev_VeryGeneric_1.EnemiesKilled;
                        }
                        else
                        {
                            battleKills = null;
                        }

                        if (battleKills != null)
                        {
                            // A subject equal to the All element name accepts kills of every
                            // element type.
                            bool killedByAnyType = Definition.GoalSubject == Battle.ElementType.All.ToString();

                            foreach (KeyValuePair<Battle.ElementType, int> battleKill in battleKills)
                            {
                                if (killedByAnyType || Definition.GoalSubject == battleKill.Key.ToString())
                                {
                                    _currentAmount += battleKill.Value;
                                }
                            }
                        }

                        break;
                    }
                case MissionGoal.KillEnemies:
                    {
                        // Later event types override earlier ones, so only the last matching cast
                        // supplies the kills.
                        Dictionary<Battle.ElementType, int> battleKills = null;

                        if (ev_VeryGeneric_0 != null)
                        {
                            battleKills = ev_VeryGeneric_0.EnemiesKilled;
                        }
                        if (ev_VeryGeneric_1 != null)
                        {
                            battleKills = ev_VeryGeneric_1.EnemiesKilled;
                        }
                        if (ev_VeryGeneric_2 != null)
                        {
                            battleKills = ev_VeryGeneric_2.EnemiesKilled;
                        }
                        if (ev_VeryGeneric_3 != null)
                        {
                            // An enemy-kill upgrade event counts as exactly one kill of its
                            // element type.
                            battleKills = new Dictionary<Battle.ElementType, int>();
                            battleKills.Add(ev_VeryGeneric_3.ElementType, 1);
                        }

                        if (battleKills != null)
                        {
                            bool killedByAnyType = Definition.GoalSubject == Battle.ElementType.All.ToString();

                            foreach (KeyValuePair<Battle.ElementType, int> battleKill in battleKills)
                            {
                                if (killedByAnyType || Definition.GoalSubject == battleKill.Key.ToString())
                                {
                                    _currentAmount += battleKill.Value;
                                }
                            }
                        }

                        break;
                    }
                case MissionGoal.PlayPvpBattles:
                    {
                        if (progressEvent is oldtype_SPvpBattleStartedEvent)
                        {
                            _currentAmount++;
                        }
                        break;
                    }
                case MissionGoal.WinPvpBattles:
                case MissionGoal.WinConsecutivePvpBattles:
                    {
                        if (ev_VeryGeneric_2 != null)
                        {
                            if (ev_VeryGeneric_2.Victory)
                            {
                                _currentAmount++;
                            }
                            else if (Definition.Goal == MissionGoal.WinConsecutivePvpBattles)
                            {
                                _currentAmount = 0;
                            }
                        }
                        break;
                    }
                case MissionGoal.KillPvpEnemies:
                    {
                        if (ev_VeryGeneric_2 != null)
                        {
                            foreach (var enemyKills in ev_VeryGeneric_2.EnemiesKilled.Values)
                            {
                                _currentAmount += enemyKills;
                            }
                        }
                        break;
                    }
                case MissionGoal.PlayTitanBattles:
                    {
                        if (progressEvent is oldtype_SSpawnTitanEvent)
                        {
                            _currentAmount++;
                        }
                        break;
                    }
                case MissionGoal.KillTitans:
                    {
                        if (progressEvent is oldtype_SUpgradeEnemyKillProgress)
                        {
                            _currentAmount++;
                        }
                        break;
                    }
                case MissionGoal.UseSummons:
                    {
                        oldtype_USAbilityEvent e = progressEvent as oldtype_USAbilityEvent;
                        if (e != null)
                        {
                            _currentAmount += e.Amount;
                        }
                        break;
                    }
            }
        }
    }
}
#pragma warning restore 162
