/*
 * Derives a coin target from a tier chosen by the player's BY, scaled by definition.AO. It then
 * sums opponentChar.AO from each race report and moves NO to CTO.CO once the sum reaches the
 * target. Both numbers are written by IO and read back by the load constructor under the same
 * keys.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class QUO : IUO
    {
        private int currentCoins;

        private int targetCoins;

        protected override MissionType TO
        {
            get
            {
                return MissionType.CollectCoins;
            }
        }

        public override TUO QO
        {
            get
            {
                return new TUO("missions.title.earncoins");
            }
        }

        public override bool MO
        {
            get
            {
                return true;
            }
        }

        public QUO(DZY data)
        {
            data.WY(ref targetCoins, "targetCoins", null);
            data.WY(ref this.currentCoins, "currentCoins", null);
        }

        public QUO(NXO definition, IEnumerable<RXO> tiers, KQO playerCharacter)
        {
            // Copied into a new list so sorting leaves the caller's collection untouched.
            List<RXO> sortedTiers = System.Linq.Enumerable.ToList<RXO>(tiers);
            // Sorted ascending by YO; List.Sort is not stable, so tiers with equal YO may land in
            // either order.
            sortedTiers.Sort((RXO left, RXO right) => left.YO.CompareTo(right.YO));
            // The index grows by one for every two BY steps: BY 5 gives 2.5, which floors to 2.
            int tierIndex = Mathf.FloorToInt((float)playerCharacter.BY / 2f);
            RXO tier;
            // An index past the end uses the last tier instead; an empty tier collection makes
            // Last throw InvalidOperationException.
            if (tierIndex < sortedTiers.Count)
            {
                tier = sortedTiers[tierIndex];
            }
            else
            {
                tier = System.Linq.Enumerable.Last<RXO>(sortedTiers);
            }
            // Only the first GY entry is used, and an empty GY makes First throw. Example: a first
            // entry of 200 and AO of 1.5 give 300 after flooring.
            targetCoins = Mathf.FloorToInt((float)System.Linq.Enumerable.First<int>(tier.GY) * definition.AO);
            currentCoins = 0;
        }

        public override int BO(NMO hud)
        {
            return this.currentCoins;
        }

        public override int EO
        {
            get
            {
                return targetCoins;
            }
        }

        protected override VTO IO(bool binary)
        {
            VTO hash = new VTO(VTO.HashType.CO, binary, false);
            hash.SO("targetCoins", targetCoins);
            hash.SO("currentCoins", currentCoins);
            return hash;
        }

        public override TUO CY()
        {
            return new TUO("missions.description.earncoins", UUO.QY(targetCoins));
        }

        public override string OY()
        {
            return "CollectCoins_" + targetCoins;
        }

        protected override bool YY(KQO playerChar, JQO opponentChar, EJO result)
        {
            // The amount is read from opponentChar, not result. Only a positive value counts as
            // progress, but any value is added.
            bool progressed = opponentChar.AO > 0;
            currentCoins += opponentChar.AO;
            if (currentCoins >= targetCoins)
            {
                NO = CTO.CO;
            }
            return progressed;
        }

        protected override bool ZY(KQO playerChar)
        {
            return false;
        }
    }
}
