/*
 * Holds the player's current missions together with a timestamp and the index of the last mission
 * set used, as a Unity ScriptableObject. OO rebuilds this state from saved data through IUO.NY, YO
 * writes it back as a keyed VTO hash, and ZO replaces the missions with the next set from the
 * definition in rotation. PO and NO pass each race report or non-race check to every mission in
 * turn. ActiveMissions stays null until OO or ZO runs, so PO, NO and YO need one of them first.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class EUO : ScriptableObject
    {
        private long lastReceivedSeconds;

        private List<IUO> activeMissions;

        /// <summary>
        /// Starts at -1 so the first ZO picks set index 0.
        /// </summary>
        private int lastMissionSetId = -1;

        public long LastReceivedSeconds
        {
            get
            {
                return this.lastReceivedSeconds;
            }
            private set
            {
                this.lastReceivedSeconds = value;
            }
        }

        public List<IUO> ActiveMissions
        {
            get
            {
                return this.activeMissions;
            }
            private set
            {
                this.activeMissions = value;
            }
        }

        public void OO(FJO dataModel, DZY data)
        {
            LastReceivedSeconds = data.WY("lastReceivedSeconds").WO;
            data.WY(ref this.lastMissionSetId, "lastMissionSetId", null);
            ActiveMissions = new List<IUO>();
            data = data.WY("missions");
            // Missions are added in saved order, which YO writes back in the same order.
            foreach (DZY missionData in data.GO)
            {
                ActiveMissions.Add(IUO.NY(missionData, dataModel));
            }
        }

        public VTO YO(bool binary)
        {
            VTO hash = new VTO(VTO.HashType.CO, binary, false);
            hash.SO("lastReceivedSeconds", LastReceivedSeconds);
            hash.SO("lastMissionSetId", lastMissionSetId);
            // An ordered (I) hash, so each mission's position in the list affects the final RO
            // value.
            VTO missionsHash = new VTO(VTO.HashType.I, binary, false);
            foreach (IUO current in ActiveMissions)
            {
                missionsHash.LO(current.VY(binary));
            }
            hash.SO("missions", missionsHash);
            return hash;
        }

        public void ZO(long serverTimestampSeconds, FJO model, KQO playerChar)
        {
            // Stores whatever KQO.SP computes from the server timestamp, the previous value and
            // model.XO.CO.
            LastReceivedSeconds = KQO.SP(serverTimestampSeconds, LastReceivedSeconds, model.XO.CO);
            NXO definition = model.XO;
            // Example: with 3 sets and last id 2, (2 + 1) % 3 = 0, so the rotation wraps; an empty
            // GO list makes the modulus throw DivideByZeroException.
            int setIndex = (lastMissionSetId + 1) % definition.GO.Count;
            AXO missionSet = definition.GO[setIndex];
            ActiveMissions = new List<IUO>
            {
                IUO.AY(missionSet.Z, model, playerChar),
                IUO.AY(missionSet.I, model, playerChar),
                IUO.AY(missionSet.CO, model, playerChar)
            };
            // Recorded after the new missions are built, so YO saves it and the next ZO continues
            // from here.
            lastMissionSetId = setIndex;
            ZBO.JO(EventCategory.Progress, "RequestMissions");
        }

        public void PO(KQO playerChar, JQO oppChar, EJO result)
        {
            foreach (IUO current in ActiveMissions)
            {
                current.DY(playerChar, oppChar, result);
            }
        }

        public void NO(KQO playerChar)
        {
            foreach (IUO current in ActiveMissions)
            {
                current.GY(playerChar);
            }
        }

        public void AO()
        {
            // Only the timestamp is cleared; missions and the set index are kept.
            LastReceivedSeconds = 0L;
        }
    }
}
