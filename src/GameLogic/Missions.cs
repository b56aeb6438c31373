/*
 * Holds the mission configuration and the per-player mission state built from it. HJI is read from
 * JSON, and FinalizeConfig splits its wanted missions into rare and non-rare sets.
 * MissionsState.Initialize must run first: on creation it builds one MissionTrack per configured
 * track and one WantedMissionState slot per non-rare wanted mission, and on load it rebinds the
 * saved ones. Progress comes in through WA, which hands each game event to every active Mission's
 * Update, and through the timed Update, which rechecks state-based goals, starts gated tracks and
 * rotates wanted slots whose cooldown has finished. The collect operations grant rewards, then
 * advance the track or start the slot's cooldown.
 */
using System;
using System.Collections.Generic;
using Support;
using GameLogicSupport.Json;

#pragma warning disable 162
namespace A
{
    using GameLogic;
    using Battle = GameLogic.Battle;
    using MissionGoal = GameLogic.Missions.MissionGoal;

    /// <summary>
    /// Mission configuration read from JSON; the two split dictionaries at the bottom are not
    /// serialized and stay null until FinalizeConfig runs.
    /// </summary>
    public sealed class HJI
    {
        /// <summary>
        /// Each track's ordered mission list, looked up by track id in MissionTrack.Initialize.
        /// </summary>
        [Json]
        [BUF("id")]
        public Support.IndexedDictionary<string, MissionTrackConfig> MissionTracks;
        /// <summary>
        /// All wanted missions, rare and non-rare, keyed by id; WantedMissionState resolves its
        /// current definition here, so a slot holding a rare mission still finds it.
        /// </summary>
        [Json]
        [BUF("id")]
        public Support.IndexedDictionary<string, YJI> WantedMissions;

        [Json]
        public List<LootTierConfig> WantedMissionLootTiers;

        /// <summary>
        /// Bounds passed to the player's random EA when a new rare countdown is rolled after the
        /// previous one has reached zero.
        /// </summary>
        [Json]
        public int RareWantedMissionCooldownMin;
        [Json]
        public int RareWantedMissionCooldownMax;

        /// <summary>
        /// Starting value of the rare countdown on profile creation; with 0 the very first rotation
        /// already tries to place a rare mission.
        /// </summary>
        [Json]
        public int RareWantedMissionInitialCooldown;

        /// <summary>
        /// Passed with the cooldown duration to the cooldown timer's XA when a wanted reward is
        /// collected.
        /// </summary>
        [Json]
        public int SkipCooldownFullCost;
        [Json]
        public int MaxSkips;
        /// <summary>
        /// Length of the pause that YA starts on KillTitans wanted missions; while the pause runs,
        /// WA does not feed events to that slot.
        /// </summary>
        [Json]
        public int WantedPauseDuration;
        [Json]
        public TimedResourceConfig SkipsResourceConfig;

        /// <summary>
        /// Derived by FinalizeConfig, not read from JSON.
        /// </summary>
        public Support.IndexedDictionary<string, YJI> RareWantedMissions;
        /// <summary>
        /// Defines the wanted slots: slot w starts with, falls back to, and takes its cooldown
        /// duration from the entry at position w.
        /// </summary>
        public Support.IndexedDictionary<string, YJI> NonRareWantedMissions;

        /// <summary>
        /// Rebuilds both dictionaries from WantedMissions on every call, replacing the earlier
        /// ones, so repeated calls add no duplicates. Example: entries a (non-rare), b (rare) and c
        /// (non-rare) give two non-rare entries, a and c, and one rare entry, b, so creation builds
        /// two wanted slots.
        /// </summary>
        public void FinalizeConfig() 
        {
            NonRareWantedMissions = new Support.IndexedDictionary<string, YJI>();
            RareWantedMissions = new Support.IndexedDictionary<string, YJI>();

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

    /// <summary>
    /// A named track whose Missions list is walked in order by MissionTrack.Index.
    /// </summary>
    public sealed class MissionTrackConfig
    {
        [Json]
        public string Id;
        [Json]
        public List<MissionDefinition> Missions;
    }

    /// <summary>
    /// Wanted-mission entry: the mission to complete plus its loot tier, rarity and cooldown.
    /// CollectReward reads the cooldown from the non-rare entry at the slot's position, so
    /// CooldownDuration takes effect through non-rare entries.
    /// </summary>
    public sealed class YJI
    {
        [Json]
        public MissionDefinition Mission;

        [Json]
        public int CooldownDuration;

        [Json]
        public int LootTier;

        [Json]
        public bool Rare;

        /// <summary>
        /// The id is stored on the nested Mission, so both reading and writing need Mission to be
        /// non-null; the same value is the dictionary key and the slot's Id.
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

    /// <summary>
    /// Static description of one mission: its goal, the target and the rewards. Mission holds the
    /// progress made against it.
    /// </summary>
    public sealed class MissionDefinition : SJI
    {
        [Json]
        public string Id { get; set; }

        [Json]
        public string Icon;

        /// <summary>
        /// Compared in MissionTrack.Initialize with the stronghold level; while that level is
        /// lower, the track does not start this mission.
        /// </summary>
        [Json(Optional = true)]
        public int RequiredStrongholdLevel;

        [Json]
        public MissionGoal Goal { get; set; }
        /// <summary>
        /// Meaning depends on the goal: a resource type name, the key passed to VA.QA for building
        /// goals, or an element type name or "All" for kill goals. It is matched against the enum's
        /// ToString.
        /// </summary>
        [Json(Optional = true)]
        public string GoalSubject { get; set; }
        /// <summary>
        /// Target that Mission.IA compares the raw progress count with; for level goals it is a
        /// level, for the others a count.
        /// </summary>
        [Json]
        public int GoalAmount;

        [Json(Optional = true)]
        public int FoodReward { get; set; }
        [Json(Optional = true)]
        public int IronReward { get; set; }

        [Json(Optional = true)]
        public int GemReward { get; set; }

        /// <summary>
        /// Null or empty means CollectReward grants no item.
        /// </summary>
        [Json(Optional = true)]
        public string RewardItemId { get; set; }

        [Json(Optional = true)]
        public int RewardItemAmount { get; set; }

        public List<CatalogueEntity> OA()
        {
            return THA.OA(this);
        }
    }

    /// <summary>
    /// Per-player mission progress; after Initialize it is driven by WA for events, Update for
    /// time, and the collect and skip operations.
    /// </summary>
    public sealed class MissionsState : WII
    {
        /// <summary>
        /// Keyed by track id, with one entry per configured track at creation; filled from JSON on
        /// load.
        /// </summary>
        private Dictionary<string, MissionTrack> _missionTracks;

        /// <summary>
        /// Slot list; the slot at position w pairs with entry w of NonRareWantedMissions.
        /// </summary>
        private List<WantedMissionState> _wantedMissions;

        /// <summary>
        /// Countdown of non-rare rotations until a rare mission is considered again; saved with the
        /// profile.
        /// </summary>
        [Json]
        private int _rareWantedMissionCooldown;

        [Json]
        private TimedResourceState _wantedSkips;

        private HNF _player;

        /// <summary>
        /// Read through the player on every access, so it can only be used after Initialize has set
        /// _player.
        /// </summary>
        private HJI Config
        {
            get
            {
                return _player.Config.Missions;
            }
        }

        [Json]
        public Dictionary<string, MissionTrack> MissionTracks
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
        public List<WantedMissionState> WantedMissions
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

        /// <summary>
        /// Exposes the skip counter through its ONF view.
        /// </summary>
        public ONF EA
        {
            get
            {
                return _wantedSkips;
            }
        }

        /// <summary>
        /// Must run before anything else here. It binds the player and splits the config; then it
        /// either builds fresh state on creation or rebinds the deserialized tracks and slots on
        /// load.
        /// </summary>
        public void Initialize(HNF player, bool creation)
        {
            _player = player;

            var missions = player.Config.Missions;
            // Runs first because the slot loop below and every later rotation index
            // NonRareWantedMissions and RareWantedMissions, which are null until the split.
            missions.FinalizeConfig();

            if (creation)
            {
                MissionTracks = new Dictionary<string, MissionTrack>();
                foreach (var definitionTrack in missions.MissionTracks.Values)
                {
                    MissionTrack missionTrack = new MissionTrack();
                    missionTrack.Initialize(definitionTrack.Id, player);
                    MissionTracks.Add(definitionTrack.Id, missionTrack);
                }

                WantedMissions = new List<WantedMissionState>();
                // One slot per non-rare wanted mission. Example: with three non-rare entries,
                // slots 0, 1 and 2 get the missions at positions 0, 1 and 2.
                for (var w = 0; w < missions.NonRareWantedMissions.Count; w++)
                {
                    var wantedMissionConfig = missions.NonRareWantedMissions.GetAt(w).Value;

                    WantedMissionState wantedMission = new WantedMissionState();
                    wantedMission.Initialize(w, wantedMissionConfig.Id, player);
                    WantedMissions.Add(wantedMission);
                }
                
                // Starting rare countdown; see OnWantedMissionCompleted for how it is spent.
                _rareWantedMissionCooldown = missions.RareWantedMissionInitialCooldown;

                _wantedSkips = new TimedResourceState();
            }
            else
            {
                // On load the collections come from JSON with no player attached; Initialize
                // rebinds each one and rebuilds its Mission against the current definition.
                foreach (var mt in MissionTracks.Values)
                {
                    mt.Initialize(_player);
                }

                foreach (var wm in WantedMissions)
                {
                    wm.Initialize(_player);
                }
            }

            // Placed outside the branch so that a _wantedSkips restored from JSON is bound as
            // well; the creation flag tells it whether it is new.
            _wantedSkips.Initialize(TimedResourceType.WantedMissionsSkips, _player, missions.SkipsResourceConfig, creation);
        }

        /// <summary>
        /// Rolls a new rare countdown from the configured bounds using the player's random source.
        /// </summary>
        private int GetRareWantedMissionCooldown()
        {
            return _player.Random.EA(Config.RareWantedMissionCooldownMin, Config.RareWantedMissionCooldownMax);
        }

        /// <summary>
        /// Number of tracks whose active mission has reached its goal, meaning a reward is ready to
        /// collect; wanted slots are not counted.
        /// </summary>
        public int AA
        {
            get
            {
                var count = 0;
                foreach (MissionTrack missionTrackState in MissionTracks.Values)
                {
                    Mission activeMission = missionTrackState.ActiveMission;
                    if (activeMission != null && activeMission.IA)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Active missions of all tracks, whether complete or not; tracks that have run out of
        /// missions or are waiting on a level are left out.
        /// </summary>
        public IList<TII> FA()
        {
            List<TII> missionsInfo = new List<TII>();

            foreach (MissionTrack missionTrackState in MissionTracks.Values)
            {
                Mission activeMission = missionTrackState.ActiveMission;
                if (activeMission != null)
                {
                    missionsInfo.Add(activeMission);
                }
            }

            return missionsInfo;
        }

        /// <summary>
        /// Copies the slots into a new list, so callers can change the result without touching
        /// WantedMissions.
        /// </summary>
        public IList<UII> IA()
        {
            List<UII> missionsInfo = new List<UII>();

            foreach (UII wantedMissionState in WantedMissions)
            {
                missionsInfo.Add(wantedMissionState);
            }

            return missionsInfo;
        }

        /// <summary>
        /// Check for collecting a track reward: the track's mission must exist and be complete, and
        /// the food and iron rewards must fit in storage. Example: food 900, reward 200 and
        /// capacity VA.XA(Food) 1000 give 1100 &gt; 1000, so the result is OutOfStorage; landing
        /// exactly on capacity passes. Gem and item rewards are not checked.
        /// </summary>
        public OperationResult JA(string trackId)
        {
            MissionTrack mt = XUF.IA(trackId, MissionTracks);
            Mission am = mt.ActiveMission;
            var completed = am != null && am.IA;
            if (!completed)
            {
                return OperationResult.ItemUnavailable;
            }

            var mission = am.Definition;
            if (_player.Food + mission.FoodReward > _player.VA.XA(ResourceType.Food) ||
                _player.Iron + mission.IronReward > _player.VA.XA(ResourceType.Iron))
            {
                return OperationResult.OutOfStorage;
            }

            return OperationResult.Ok;
        }

        public void CollectReward(CollectMissionRewardsOperation request)
        {
            string trackId = request.TrackId;

            // The condition given to XUF.GA is that JA returns Ok for this track.
            XUF.GA(JA(trackId) == OperationResult.Ok, "MissionsState.cs:128");

            MissionTrack mt = XUF.IA(trackId, MissionTracks);

            // The definition is read before MoveNext replaces ActiveMission, so the rewards and
            // the event below still describe the completed mission.
            MissionDefinition mission = mt.ActiveMission.Definition;
            _player.ZF(mission.FoodReward, false);
            _player.VF(mission.IronReward, false);
            _player.PF(mission.GemReward);
            if (!string.IsNullOrEmpty(mission.RewardItemId))
            {
                _player.JI(mission.RewardItemId, mission.RewardItemAmount);
            }
            // Advances to the next mission in the track. A level gate or the end of the list
            // leaves ActiveMission null until Update tries again.
            mt.MoveNext();

            _player.XI(new XII(mission.OA()));
        }

        /// <summary>
        /// Pauses every wanted slot whose definition goal is KillTitans, and each pause raises its
        /// own MissionsUpdatedEvent. The goal is read from the definition, so slots still on
        /// cooldown are paused too.
        /// </summary>
        public void YA()
        {
            foreach (WantedMissionState wantedMission in WantedMissions)
            {
                if (wantedMission.WantedMissionDefinition.Mission.Goal == MissionGoal.KillTitans)
                {
                    wantedMission.PauseMission();
                }
            }
        }

        public void CollectWantedMissionReward(CollectWantedMissionRewardsOperation request)
        {
            // Throws KeyNotFoundException when no slot holds this id.
            GetWanted(request.MissionId).CollectReward();

            // Runs a rotation pass at once, so a slot whose cooldown is already over is refilled
            // now rather than at the next Update.
            OnWantedMissionCompleted();

            _player.XI(new MissionsUpdatedEvent());
        }

        public void SkipMissionCooldown(SkipWantedMissionCooldownOperation request)
        {
            // The condition given to XUF.GA is at least one available skip; the count is lowered
            // only after it.
            XUF.GA(_wantedSkips.AA() >= 1, "MissionsState.cs:162");
            
            _wantedSkips.ChangeAmount(-1);
            GetWanted(request.MissionId).SkipCooldown();

            // Running the rotation pass right after the skip lets the skipped slot get its next
            // mission in the same operation.
            OnWantedMissionCompleted();
        }

        /// <summary>
        /// Feeds one game event to every active mission, and returns early if tracks were never set
        /// up. The update event is raised only when a mission goes from incomplete to complete.
        /// Example: goal 10, count 9 and an event adding 2 turn completedPre false into IA true, so
        /// registeredProgress is set; a later event on that mission sets nothing, because
        /// completedPre is already true.
        /// </summary>
        public void WA(object progressEvent)
        {
            if (MissionTracks == null)
            {
                return;
            }

            bool registeredProgress = false;

            foreach (var t in MissionTracks.Values)
            {
                Mission am = t.ActiveMission;
                if (am != null)
                {
                    var completedPre = am.IA;
                    am.Update(progressEvent);
                    registeredProgress |= !completedPre && am.IA;
                }
            }

            foreach (var t in WantedMissions)
            {
                Mission activeMission = t.ActiveMission;
                // A paused wanted mission ignores events until its pause timer finishes.
                if (activeMission != null && t.MissionPausedTimer.Finished)
                {
                    var completedPre = activeMission.IA;
                    activeMission.Update(progressEvent);
                    registeredProgress |= !completedPre && activeMission.IA;
                }
            }

            if (registeredProgress)
            {
                _player.XI(new MissionsUpdatedEvent());
            }
        }

        /// <summary>
        /// Runs with the time: building goals are read again, tracks waiting for a stronghold level
        /// start their mission, and wanted slots whose cooldown is over rotate.
        /// </summary>
        public void Update()
        {
            var changed = false;
            foreach (var t in MissionTracks.Values)
            {
                // A track without a mission retries Initialize, which returns true only when it
                // creates a mission, for example once the stronghold reaches the required level.
                if (t.ActiveMission == null)
                {
                    changed |= t.Initialize(_player);
                }
                else if (!t.ActiveMission.IA)
                {
                    // Recomputes goals that depend on buildings or heroes. This branch runs only
                    // for incomplete missions, so a true IA here means the mission has just
                    // completed.
                    t.ActiveMission.CheckGoal();
                    changed |= t.ActiveMission.IA;
                }
            }

            // The rotation result joins the change flag, so one event covers both kinds of change.
            changed |= OnWantedMissionCompleted();
            _wantedSkips.Update();

            if (changed)
            {
                _player.XI(new MissionsUpdatedEvent());
            }
        }

        /// <summary>
        /// Linear search by id. It throws KeyNotFoundException when the id is absent, so callers
        /// must pass an id that a slot currently holds.
        /// </summary>
        private WantedMissionState GetWanted(string missionId)
        {
            foreach (var wanted in WantedMissions)
            {
                if (wanted.Id == missionId)
                {
                    return wanted;
                }
            }
            throw new KeyNotFoundException(missionId);
        }

        /// <summary>
        /// Rotation pass: each slot whose cooldown timer is active and finished gets a new mission,
        /// and the return value tells whether any slot rotated. Example: with countdown 2, two
        /// non-rare rotations take it to 1 and then 0, and the second one rolls a new countdown and
        /// may place a rare mission.
        /// </summary>
        public bool OnWantedMissionCompleted()
        {
            var rotated = false;
            for (var wmi = 0; wmi < WantedMissions.Count; wmi++)
            {
                WantedMissionState wanted = WantedMissions[wmi];
                if (!wanted.CooldownTimer.Active || !wanted.CooldownTimer.Finished)
                {
                    continue;
                }

                // Default replacement: the non-rare entry at this slot's position, so a slot
                // returns to its own non-rare mission unless a rare one is picked.
                string newMissionId = Config.NonRareWantedMissions.GetAt(wmi).Key;
                // Only rotations away from a non-rare mission count down; a slot leaving a rare
                // mission does not.
                if (!wanted.WantedMissionDefinition.Rare && _rareWantedMissionCooldown > 0)
                {
                    _rareWantedMissionCooldown--;
                }

                // Also reached when the countdown is already zero, for example with
                // RareWantedMissionInitialCooldown set to 0.
                if (_rareWantedMissionCooldown == 0)
                {
                    _rareWantedMissionCooldown = GetRareWantedMissionCooldown();

                    //Fetch non-duplicated rare missions
                    List<string> rareMissions = new List<string>();
                    // Rare missions already occupying a slot are excluded so the same key never
                    // appears twice in the slots; if every rare one is in use, the slot falls
                    // back to its non-rare default.
                    foreach (var mId in Config.RareWantedMissions.Keys)
                    {
                        // Compares with the id each slot holds now, including slots still on
                        // cooldown.
                        if (!WantedMissions.Exists(w => w.Id == mId))
                        {
                            rareMissions.Add(mId);
                        }
                    }

                    if (rareMissions.Count > 0)
                    {
                        // Picks one of the free rare ids with the player's random EA.
                        int pick = _player.Random.EA(rareMissions.Count);
                        newMissionId = rareMissions[pick];
                    }
                }

                // Change the mission definition, taking care of:
                // - preserving the index of the new mission
                // - Initializing its subsystems from its respective definitions

                // Re-initializing with the slot index keeps the index tied to the position in the
                // list, which CollectReward later uses to look up the cooldown duration.
                wanted.Initialize(wmi, newMissionId, _player);
                // Any single rotated slot is enough for the caller to report a change.
                rotated = true;
            }
            return rotated;
        }
    }

    /// <summary>
    /// Walks one configured track in order: Index points at the current definition, and
    /// ActiveMission holds the progress against it. ActiveMission is null when the track is
    /// finished or waiting for the stronghold level.
    /// </summary>
    public sealed class MissionTrack
    {
        private HNF _player;

        private string _id;
        private int _index;
        private Mission _activeMission;

        /// <summary>
        /// The Mission Track holds a reference to the current active mission.
        /// </summary>
        [Json(Optional = true)]
        public Mission ActiveMission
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

        /// <summary>
        /// Sets the track id that selects the definition list, then runs the shared setup.
        /// </summary>
        public bool Initialize(string missionId, HNF player)
        {
            Id = missionId;
            return Initialize(player);
        }

        /// <summary>
        /// Returns true only when a new Mission object is created. Past the end of the list it
        /// clears ActiveMission; below the required stronghold level it returns false and leaves
        /// ActiveMission untouched. Otherwise it creates the mission if needed and initializes it,
        /// which also rechecks state-based goals. Example: a three-mission list with Index 3 gives
        /// a null mission and false.
        /// </summary>
        public bool Initialize(HNF player)
        {
            _player = player;

            List<MissionDefinition> missions = player.Config.Missions.MissionTracks[Id].Missions;

            if (Index >= missions.Count)
            {
                ActiveMission = null;
                return false;
            }

            MissionDefinition definition = missions[Index];

            if (player.VA.CA.Level < definition.RequiredStrongholdLevel)
            {
                return false;
            }

            // On load ActiveMission already comes from JSON with its saved count, so it is reused
            // and the call returns false.
            var newMission = ActiveMission == null;
            if (newMission)
            {
                ActiveMission = new Mission();
            }
            ActiveMission.Initialize(player, Id, definition);
            return newMission;
        }

        /// <summary>
        /// Clearing ActiveMission first makes Initialize build a fresh Mission, so the finished
        /// mission's count does not carry over.
        /// </summary>
        public void MoveNext()
        {
            ActiveMission = null;
            Index++;

            Initialize(_player);
        }
    }

    /// <summary>
    /// One wanted-mission slot: the mission id it holds now, its position in the slot list, a
    /// cooldown timer started on collection, a pause timer, and the active mission, which
    /// Initialize only sets up once the cooldown has finished.
    /// </summary>
    public sealed class WantedMissionState : UII
    {
        private HNF _player;

        private string _id;
        private int _index;
        private GameTimer _cooldownTimer;
        private GameTimer _missionPausedTimer;
        private Mission _activeMission;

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
        public GameTimer CooldownTimer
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
        public GameTimer MissionPausedTimer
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
        public Mission ActiveMission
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
        public TNF JA
        {
            get
            {
                return CooldownTimer;
            }
        }

        /// <summary>
        /// Interface Delegate for MissionPausedTimer
        /// </summary>
        public TNF EA
        {
            get
            {
                return MissionPausedTimer;
            }
        }

        /// <summary>
        /// Interface Delegate for Active Mission
        /// </summary>
        public TII CA
        {
            get
            {
                return ActiveMission;
            }
        }

        /// <summary>
        /// Looks the current Id up among all wanted missions, so a rare mission placed in the slot
        /// resolves as well.
        /// </summary>
        public YJI WantedMissionDefinition
        {
            get
            {
                return _player.Config.Missions.WantedMissions[Id];
            }
        }

        /// <summary>
        /// Used at creation and on every rotation. New timers replace the previous ones, which
        /// discards the old cooldown and pause state before the shared setup runs.
        /// </summary>
        public void Initialize(int index, string id, HNF player)
        {
            Index = index;
            Id = id;

            CooldownTimer = new GameTimer();
            MissionPausedTimer = new GameTimer();
            Initialize(player);
        }

        /// <summary>
        /// The wanted mission is only defined after the cooldown is over
        /// </summary>
        public void Initialize(HNF player)
        {
            _player = player;

            CooldownTimer.OA(player);
            MissionPausedTimer.OA(player);

            // Restart the wanted mission, if available
            if (!CooldownTimer.Finished)
            {
                return;
            }

            // An existing mission, such as one loaded from JSON, is reused with its saved count;
            // after a collection it is null, so a fresh mission starts at zero.
            if (ActiveMission == null)
            {
                ActiveMission = new Mission();
            }
            ActiveMission.Initialize(player, Id, WantedMissionDefinition.Mission);
        }

        /// <summary>
        /// Grants loot for the definition's loot tier, clears the mission and starts the cooldown.
        /// The condition given to XUF.GA is an existing, completed mission.
        /// </summary>
        public void CollectReward()
        {
            XUF.GA(ActiveMission != null && ActiveMission.IA, "MissionsState.cs:328");

            _player.XI(new XII(_player.LF.GiveWantedMissionLoot(WantedMissionDefinition.LootTier)));
            ActiveMission = null;

            int index = Index;
            // The duration comes from the non-rare entry at this slot's position, not from the
            // current definition, so a rare mission in slot 1 is followed by slot 1's non-rare
            // cooldown.
            int cooldownDuration = _player.Config.Missions.NonRareWantedMissions.GetAt(index).Value.CooldownDuration;
            CooldownTimer.XA(cooldownDuration, _player.Config.Missions.SkipCooldownFullCost, 0L);
        }

        /// <summary>
        /// Requires CooldownTimer.CanSkip; MissionsState checks for and spends a skip before
        /// calling this.
        /// </summary>
        public void SkipCooldown()
        {
            XUF.GA(CooldownTimer.CanSkip, "MissionsState.cs:339");

            CooldownTimer.NA();
        }

        /// <summary>
        /// Starts the pause timer for WantedPauseDuration; WA skips this slot while the timer is
        /// unfinished.
        /// </summary>
        public void PauseMission()
        {
            MissionPausedTimer.XA(_player.Config.Missions.WantedPauseDuration, 0, 0L);

            _player.XI(new MissionsUpdatedEvent());
        }
    }

    /// <summary>
    /// Progress against one MissionDefinition, kept as a count in _currentAmount. CheckGoal
    /// recomputes it for state-based goals, and Update raises it for event-based goals.
    /// </summary>
    public sealed class Mission : TII
    {
        private HNF _player;

        
        /// <summary>
        /// Only the count is saved; the track id, player and definition are set again by Initialize
        /// after loading.
        /// </summary>
        [Json]
        private int _currentAmount;

        private string _trackId;
        private MissionDefinition _definition;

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

        public MissionDefinition Definition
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

        SJI TII.Definition => Definition;

        /// <summary>
        /// Rebinds the mission and recomputes state-based goals at once, so progress made before
        /// the mission started, such as buildings already built, counts immediately.
        /// </summary>
        public void Initialize(HNF player, string trackId, MissionDefinition definition)
        {
            TrackId = trackId;
            _player = player;
            Definition = definition;

            CheckGoal();
        }

        /// <summary>
        /// Capped at FA for display; IA compares the raw count, which may be higher.
        /// </summary>
        public int AA
        {
            get
            {
                return Math.Min(_currentAmount, FA);
            }
        }

        public int FA
        {
            get
            {
                return Definition.GoalAmount;
            }
        }

        public bool IA
        {
            get
            {
                return _currentAmount >= FA;
            }
        }

        /// <summary>
        /// Food and iron rewards plus 1000 per gem. Example: food 500, iron 200 and 3 gems give 500
        /// + 200 + 3000 = 3700.
        /// </summary>
        public int JA
        {
            get
            {
                return Definition.FoodReward + Definition.IronReward + (Definition.GemReward * 1000);
            }
        }

        /// <summary>
        /// Only the four goals below are handled; any other goal leaves the count unchanged.
        /// </summary>
        public void CheckGoal()
        {
            switch (Definition.Goal)
            {
                case MissionGoal.ConstructBuildings:
                    {
                        // Counts from zero on every call, so the result is the number of entries
                        // returned by VA.QA for GoalSubject whose Level is above zero.
                        int currentAmount = 0;
                        foreach (var requirement in _player.VA.QA(Definition.GoalSubject, true))
                        {
                            if (requirement.Level > 0)
                            {
                                currentAmount++;
                            }
                        }

                        _currentAmount = currentAmount;
                        break;
                    }
                case MissionGoal.UpgradeBuilding:
                    {
                        // Starts from the saved count and keeps the maximum, so this goal's count
                        // never drops. Example: saved 3 and a highest matching building level of 5
                        // give 5.
                        int currentAmount = _currentAmount;
                        foreach (var reqBuilding in _player.VA.QA(Definition.GoalSubject, true))
                        {
                            currentAmount = Math.Max(currentAmount, reqBuilding.Level);
                        }

                        _currentAmount = currentAmount;
                        break;
                    }
                case MissionGoal.LevelUpHero:
                    {
                        int currentAmount = _currentAmount;
                        // Takes the highest level among owned heroes, skipping trainers; starting
                        // from the saved count keeps it from dropping.
                        foreach (var reqHero in _player.HeroesState.OwnedIdToHeroDefinitions.Values)
                        {
                            var reqHero_def = XUF.IA(reqHero.HeroDefinition.Id, _player.Config.Battle.Heroes);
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
                        // Same as the level goal, but uses the ascension level.
                        foreach (var reqHero in _player.HeroesState.OwnedIdToHeroDefinitions.Values)
                        {
                            var reqHero_def = XUF.IA(reqHero.HeroDefinition.Id, _player.Config.Battle.Heroes);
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

        /// <summary>
        /// Adds progress from a single event according to the goal; events of other types leave the
        /// count alone. The four casts are done once up front, and each one is null when the event
        /// is not of that type.
        /// </summary>
        public void Update(object progressEvent)
        {
            var ev_VeryGeneric_0 = progressEvent as MII;
            var ev_VeryGeneric_1 = progressEvent as CJI;
            var ev_VeryGeneric_2 = progressEvent as AJI;
            var ev_VeryGeneric_3 = progressEvent as TitanDefeatedMissionEvent;


            switch (Definition.Goal)
            {
                case MissionGoal.CollectResource:
                case MissionGoal.AccumulateResource:
                case MissionGoal.SpendResource:
                    {
                        ResourceMissionEvent resourceEvent = progressEvent as ResourceMissionEvent;
                        // The event's resource type name must equal GoalSubject.
                        if (resourceEvent == null || resourceEvent.Type.ToString() != Definition.GoalSubject)
                        {
                            break;
                        }

                        int amount = resourceEvent.Amount;
                        switch (Definition.Goal)
                        {
                            case MissionGoal.CollectResource:
                                // Only amounts flagged IsFromAccumulation count, and they are
                                // added as given.
                                if (resourceEvent.IsFromAccumulation)
                                {
                                    _currentAmount += amount;
                                }
                                break;
                            case MissionGoal.AccumulateResource:
                                // Negative amounts are ignored: +250 adds 250, while -100 adds 0.
                                _currentAmount += Math.Max(0, amount);
                                break;
                            case MissionGoal.SpendResource:
                                // Spending arrives as a negative amount and is counted as
                                // positive: -300 adds 300, while +300 adds 0.
                                _currentAmount += Math.Max(0, -amount);
                                break;
                        }
                        break;
                    }
                case MissionGoal.TrainHeroes:
                    {
                        if (progressEvent is NII)
                        {
                            _currentAmount += ((NII)progressEvent).I;
                        }
                        break;
                    }
                case MissionGoal.LevelUpHero:
                case MissionGoal.AscendHero:
                    {
                        // Recomputes from hero state instead of reading data from the event.
                        if (progressEvent is PII)
                        {
                            CheckGoal();
                        }
                        break;
                    }
                case MissionGoal.CraftBattleItems:
                    {
                        if (progressEvent is ForgeItemsCrafted)
                        {
                            _currentAmount += ((ForgeItemsCrafted)progressEvent).Amount;
                        }
                        break;
                    }
                case MissionGoal.UseBattleItems:
                    {
                        if (progressEvent is VII)
                        {
                            _currentAmount += ((VII)progressEvent).I;
                        }
                        break;
                    }
                case MissionGoal.CollectItemsFromBattles:
                    {
                        if (ev_VeryGeneric_0 != null)
                        {
                            _currentAmount += ev_VeryGeneric_0.Z;
                        }
                        if (ev_VeryGeneric_1 != null)
                        {
                            _currentAmount += ev_VeryGeneric_1.Z;
                        }
                        break;
                    }
                case MissionGoal.PlayPveBattles:
                    {
                        if (progressEvent is BII)
                        {
                            _currentAmount++;
                        }
                        // A quest battle started also adds one.
                        if (progressEvent is EJI)
                        {
                            _currentAmount++;
                        }
                        break;
                    }

                case MissionGoal.WinPveBattles:
                case MissionGoal.WinConsecutivePveBattles:
                    {
                        // For the consecutive goal a loss resets the count to zero; for the plain
                        // win goal a loss is ignored.
                        if (ev_VeryGeneric_0 != null)
                        {
                            if (ev_VeryGeneric_0.I)
                            {
                                _currentAmount++;
                            }
                            else if (Definition.Goal == MissionGoal.WinConsecutivePveBattles)
                            {
                                _currentAmount = 0;
                            }
                        }

                        if (ev_VeryGeneric_1 != null)
                        {
                            if (ev_VeryGeneric_1.I)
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
                        // When both casts succeed, the MII kills are used and the CJI ones are
                        // ignored.
                        if (ev_VeryGeneric_0 != null)
                        {
                            battleKills = ev_VeryGeneric_0.KA;
                        }
                        else if (ev_VeryGeneric_1 != null)
                        {
                            battleKills = ev_VeryGeneric_1.KA;
                        }
                        else
                        {
                            battleKills = null;
                        }

                        if (battleKills != null)
                        {
                            // "All" matches every element type; otherwise only the entry whose
                            // name equals GoalSubject counts.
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
                        // Each later check overwrites the earlier ones, so when several casts
                        // succeed the last one wins, with titan events taking precedence.
                        Dictionary<Battle.ElementType, int> battleKills = null;

                        if (ev_VeryGeneric_0 != null)
                        {
                            battleKills = ev_VeryGeneric_0.KA;
                        }
                        if (ev_VeryGeneric_1 != null)
                        {
                            battleKills = ev_VeryGeneric_1.KA;
                        }
                        if (ev_VeryGeneric_2 != null)
                        {
                            battleKills = ev_VeryGeneric_2.Z;
                        }
                        if (ev_VeryGeneric_3 != null)
                        {
                            // A defeated titan counts as exactly one kill of its element type.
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
                        if (progressEvent is KJI)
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
                            if (ev_VeryGeneric_2.I)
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
                            // Sums the kills of every element; GoalSubject is not checked for this
                            // goal.
                            foreach (var enemyKills in ev_VeryGeneric_2.Z.Values)
                            {
                                _currentAmount += enemyKills;
                            }
                        }
                        break;
                    }
                case MissionGoal.PlayTitanBattles:
                    {
                        if (progressEvent is FJI)
                        {
                            _currentAmount++;
                        }
                        break;
                    }
                case MissionGoal.KillTitans:
                    {
                        // Adds one per TitanDefeatedMissionEvent.
                        if (ev_VeryGeneric_3 != null)
                        {
                            _currentAmount++;
                        }
                        break;
                    }
                case MissionGoal.UseSummons:
                    {
                        RJI e = progressEvent as RJI;
                        if (e != null)
                        {
                            _currentAmount += e.I;
                        }
                        break;
                    }
            }
        }
    }
}
#pragma warning restore 162
