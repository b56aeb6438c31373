using System.Collections.Generic;
using GameLogic;
using GameLogic.Missions;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// The player's missions: one active mission per mission track, and the wanted mission slots,
    /// which rest for a cooldown after their reward and now and then get a rare mission. Mission
    /// events reach every active mission through WA.
    /// </summary>
    public sealed class MissionsState : WII
    {
        private HNF _state;

        [Json] private Dictionary<string, MissionTrack> _missionTracks;
        [Json] private List<WantedMissionState> _wantedMissions;
        [Json] private int _rareWantedMissionCooldown;
        [Json] private TimedResourceState _wantedSkips;

        private HJI Config => _state.Config.Missions;

        /// <summary>
        /// The skips of wanted mission cooldowns left.
        /// </summary>
        public ONF EA => _wantedSkips;

        /// <summary>
        /// On a new state every track starts and each common wanted mission takes a slot, in
        /// config order; rare missions only come in by rotation.
        /// </summary>
        public void Initialize(HNF state, bool isNew)
        {
            _state = state;

            if (isNew)
            {
                _missionTracks = new Dictionary<string, MissionTrack>();
                foreach (var track in Config.MissionTracks.Values)
                {
                    _missionTracks.Add(track.Id, new MissionTrack(track.Id));
                }

                _wantedMissions = new List<WantedMissionState>();
                var common = Config.NonRareWantedMissions;
                for (var i = 0; i < common.Count; i++)
                {
                    _wantedMissions.Add(new WantedMissionState());
                }

                _rareWantedMissionCooldown = Config.RareWantedMissionInitialCooldown;
                _wantedSkips = new TimedResourceState();
            }

            foreach (var track in _missionTracks.Values)
            {
                track.Initialize(state);
            }

            var nonRare = Config.NonRareWantedMissions;
            for (var i = 0; i < _wantedMissions.Count; i++)
            {
                if (isNew)
                {
                    _wantedMissions[i].Initialize(i, nonRare[i].Id, state);
                }
                else
                {
                    _wantedMissions[i].Initialize(state);
                }
            }

            _wantedSkips.Initialize(TimedResourceType.WantedMissionsSkips, state, Config.SkipsResourceConfig, isNew);
        }

        /// <summary>
        /// The track missions that are done and wait for their reward.
        /// </summary>
        public int AA
        {
            get
            {
                var count = 0;
                foreach (var track in _missionTracks.Values)
                {
                    if (track.ActiveMission != null && track.ActiveMission.IA)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public IList<TII> FA()
        {
            var missions = new List<TII>();
            foreach (var track in _missionTracks.Values)
            {
                if (track.ActiveMission != null)
                {
                    missions.Add(track.ActiveMission);
                }
            }
            return missions;
        }

        public IList<UII> IA()
        {
            return new List<UII>(_wantedMissions);
        }

        /// <summary>
        /// A done mission's reward can be taken unless its food or iron would pass the storage;
        /// gems and items are not checked.
        /// </summary>
        public OperationResult JA(string trackId)
        {
            var mission = XUF.IA(trackId, _missionTracks).ActiveMission;
            if (mission == null || !mission.IA)
            {
                return OperationResult.ItemUnavailable;
            }

            var definition = mission.Definition;
            if (_state.Food + definition.FoodReward > _state.VA.XA(ResourceType.Food) ||
                _state.Iron + definition.IronReward > _state.VA.XA(ResourceType.Iron))
            {
                return OperationResult.OutOfStorage;
            }

            return OperationResult.Ok;
        }

        /// <summary>
        /// Gives the rewards of the track's done mission and starts the track's next mission.
        /// </summary>
        public void CollectReward(CollectMissionRewardsOperation a)
        {
            XUF.GA(JA(a.TrackId) == OperationResult.Ok, "MissionsState.cs:128");

            var track = XUF.IA(a.TrackId, _missionTracks);
            var definition = track.ActiveMission.Definition;
            _state.ZF(definition.FoodReward, false);
            _state.VF(definition.IronReward, false);
            _state.PF(definition.GemReward);
            if (!string.IsNullOrEmpty(definition.RewardItemId))
            {
                _state.JI(definition.RewardItemId, definition.RewardItemAmount);
            }
            track.MoveNext();

            _state.XI(new XII(definition.OA()));
        }

        public void CollectWantedMissionReward(CollectWantedMissionRewardsOperation a)
        {
            GetWanted(a.MissionId).CollectReward();
            OnWantedMissionCompleted();
        }

        /// <summary>
        /// Uses one skip and ends the slot's cooldown.
        /// </summary>
        public void SkipMissionCooldown(SkipWantedMissionCooldownOperation a)
        {
            XUF.GA(_wantedSkips.AA() >= 1, "MissionsState.cs:162");

            _wantedSkips.ChangeAmount(-1);
            GetWanted(a.MissionId).SkipCooldown();
            OnWantedMissionCompleted();
        }

        /// <summary>
        /// Leaving the alliance pauses the titan wanted missions.
        /// </summary>
        public void YA()
        {
            foreach (var wanted in _wantedMissions)
            {
                if (wanted.Definition.Mission.Goal == MissionGoal.KillTitans)
                {
                    wanted.PauseMission();
                }
            }
        }

        /// <summary>
        /// Hands a mission event to every active mission (a paused wanted mission ignores it);
        /// a mission that becomes done raises MissionsUpdated.
        /// </summary>
        public void WA(object missionEvent)
        {
            if (_missionTracks == null)
            {
                return;
            }

            var completed = false;
            foreach (var track in _missionTracks.Values)
            {
                completed |= Update(track.ActiveMission, missionEvent);
            }

            foreach (var wanted in _wantedMissions)
            {
                if (wanted.MissionPausedTimer.Finished)
                {
                    completed |= Update(wanted.ActiveMission, missionEvent);
                }
            }

            if (completed)
            {
                _state.XI(new MissionsUpdatedEvent());
            }
        }

        /// <summary>
        /// Runs with the time: building goals are read again, tracks waiting for a stronghold level
        /// start their mission, and wanted slots whose cooldown is over rotate.
        /// </summary>
        public void Update()
        {
            var changed = false;
            foreach (var track in _missionTracks.Values)
            {
                if (track.ActiveMission == null)
                {
                    changed |= track.Initialize(_state);
                }
                else if (!track.ActiveMission.IA)
                {
                    track.ActiveMission.CheckGoal();
                    changed |= track.ActiveMission.IA;
                }
            }

            if (RotateWantedMissions())
            {
                changed = true;
            }
            _wantedSkips.Update();

            if (changed)
            {
                _state.XI(new MissionsUpdatedEvent());
            }
        }

        private static bool Update(Mission mission, object missionEvent)
        {
            if (mission == null)
            {
                return false;
            }

            var wasCompleted = mission.IA;
            mission.Update(missionEvent);
            return !wasCompleted && mission.IA;
        }

        private WantedMissionState GetWanted(string missionId)
        {
            foreach (var wanted in _wantedMissions)
            {
                if (wanted.Id == missionId)
                {
                    return wanted;
                }
            }
            throw new KeyNotFoundException(missionId);
        }

        private void OnWantedMissionCompleted()
        {
            RotateWantedMissions();
            _state.XI(new MissionsUpdatedEvent());
        }

        /// <summary>
        /// A slot whose cooldown has run out gets its own common mission back, or a rare one when
        /// enough common ones have been done; a rare mission already in a slot is not picked twice.
        /// </summary>
        private bool RotateWantedMissions()
        {
            var rotated = false;
            var nonRare = Config.NonRareWantedMissions;
            for (var i = 0; i < _wantedMissions.Count; i++)
            {
                var wanted = _wantedMissions[i];
                if (!wanted.CooldownTimer.Active || !wanted.CooldownTimer.Finished)
                {
                    continue;
                }

                var newMissionId = nonRare[i].Id;
                if (!wanted.Definition.Rare && _rareWantedMissionCooldown > 0)
                {
                    _rareWantedMissionCooldown--;
                }

                if (_rareWantedMissionCooldown == 0)
                {
                    _rareWantedMissionCooldown = _state.Random.EA(Config.RareWantedMissionCooldownMin, Config.RareWantedMissionCooldownMax);

                    var rareMissions = new List<string>();
                    foreach (var mission in Config.WantedMissions.Values)
                    {
                        if (mission.Rare && !IsWanted(mission.Id))
                        {
                            rareMissions.Add(mission.Id);
                        }
                    }

                    if (rareMissions.Count > 0)
                    {
                        newMissionId = rareMissions[_state.Random.EA(rareMissions.Count)];
                    }
                }

                wanted.Initialize(i, newMissionId, _state);
                rotated = true;
            }
            return rotated;
        }

        private bool IsWanted(string missionId)
        {
            foreach (var wanted in _wantedMissions)
            {
                if (wanted.Id == missionId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
