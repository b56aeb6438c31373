/*
 * Operation that grants resources, energy, items and unlock flags in one request, tagged Donate
 * for the operation type table.
 */
using System.Collections.Generic;
using GameLogicSupport.Json;

namespace GameLogic
{
    public sealed class DonateOperation : A.OperationBase
    {
        [Json] public int Gems;
        [Json] public int Food;
        [Json] public int Iron;
        [Json] public int Recruits;
        [Json] public int Xp;
        [Json] public int PveEnergy;
        [Json] public int PvpEnergy;
        [Json] public int AllianceEnergy;
        [Json] public bool UnlockAllLevels;
        [Json] public bool AllHeroesAndTroops;
        [Json] public bool BuildingsMaxLevel;
        [Json] public bool Research;
        /// <summary>
        /// Starts as an empty list on new instances, so ids can be added without a null check.
        /// </summary>
        [Json] public List<string> ItemIds = new List<string>();

        public override OperationType OperationType => OperationType.Donate;
    }
}
