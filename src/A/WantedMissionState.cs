using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// One wanted mission slot: its mission, the cooldown that follows a collected reward (JA)
    /// and the pause a titan mission takes when the alliance is left (EA). Index is the slot's
    /// place, which picks the cooldown of the slot's own common mission.
    /// </summary>
    public sealed class WantedMissionState : UII
    {
        private HNF _state;

        [Json] public string Id { get; private set; }
        [Json] public int Index { get; private set; }
        [Json] public YNF CooldownTimer { get; private set; }
        [Json] public YNF MissionPausedTimer { get; private set; }
        [Json(Optional = true)] public Mission ActiveMission { get; private set; }

        public TNF JA => CooldownTimer;
        public TNF EA => MissionPausedTimer;
        public TII CA => ActiveMission;

        public YJI Definition => _state.Config.Missions.WantedMissions[Id];

        public void Initialize(int index, string id, HNF state)
        {
            Index = index;
            Id = id;
            CooldownTimer = new YNF();
            MissionPausedTimer = new YNF();
            ActiveMission = null;
            Initialize(state);
        }

        /// <summary>
        /// The mission is only set once the cooldown is over; a loaded mission keeps its count.
        /// </summary>
        public void Initialize(HNF state)
        {
            _state = state;
            CooldownTimer.OA(state);
            MissionPausedTimer.OA(state);

            if (!CooldownTimer.Finished)
            {
                return;
            }

            if (ActiveMission == null)
            {
                ActiveMission = new Mission();
            }
            ActiveMission.Initialize(state, Id, Definition.Mission);
        }

        /// <summary>
        /// Gives the loot of the mission's tier and starts the slot's cooldown.
        /// </summary>
        public void CollectReward()
        {
            XUF.GA(ActiveMission != null && ActiveMission.IA, "MissionsState.cs:328");

            _state.XI(new XII(_state.LF.GiveWantedMissionLoot(Definition.LootTier)));
            ActiveMission = null;

            var missions = _state.Config.Missions;
            CooldownTimer.XA(missions.NonRareWantedMissions[Index].CooldownDuration, missions.SkipCooldownFullCost);
        }

        /// <summary>
        /// Pays the skip cost (unless skips are free) and ends the cooldown.
        /// </summary>
        public void SkipCooldown()
        {
            XUF.GA(CooldownTimer.CanSkip, "MissionsState.cs:339");
            CooldownTimer.NA();
        }

        public void PauseMission()
        {
            MissionPausedTimer.XA(_state.Config.Missions.WantedPauseDuration, 0);
            _state.XI(new MissionsUpdatedEvent());
        }
    }
}
