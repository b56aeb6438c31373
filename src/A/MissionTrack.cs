using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// One chain of missions: Index only moves forward, and the active mission is null once the
    /// chain is done or while the stronghold is below the next mission's level.
    /// </summary>
    public sealed class MissionTrack
    {
        private HNF _state;

        [Json] public string Id { get; private set; }
        [Json] public int Index { get; private set; }
        [Json(Optional = true)] public Mission ActiveMission { get; private set; }

        public MissionTrack()
        {
        }

        public MissionTrack(string id)
        {
            Id = id;
        }

        /// <summary>
        /// True only when a new mission was started.
        /// </summary>
        public bool Initialize(HNF state)
        {
            _state = state;

            var missions = state.Config.Missions.MissionTracks[Id].Missions;
            if (Index >= missions.Count)
            {
                ActiveMission = null;
                return false;
            }

            var definition = missions[Index];
            if (state.VA.CA.Level < definition.RequiredStrongholdLevel)
            {
                return false;
            }

            var isNew = ActiveMission == null;
            if (isNew)
            {
                ActiveMission = new Mission();
            }
            ActiveMission.Initialize(state, Id, definition);
            return isNew;
        }

        /// <summary>
        /// The next mission starts from a count of zero.
        /// </summary>
        public void MoveNext()
        {
            ActiveMission = null;
            Index++;
            Initialize(_state);
        }
    }
}
