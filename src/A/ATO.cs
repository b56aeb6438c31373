/*
 * Tracks a run of consecutive race reports in which opponentChar.Z is 1, and moves NO to CTO.CO
 * once the run reaches a target. It plugs into the IUO update path through YY, shows the run
 * through BO and the target through EO, and saves both numbers through IO so the load constructor
 * can restore them.
 */
namespace A
{
    using System;
    using System.Collections.Generic;

    public sealed class ATO : IUO
    {
        /// <summary>
        /// Readonly, so it is assigned only in the two constructors; the load constructor fills it
        /// through a ref argument.
        /// </summary>
        private readonly int targetStreak;

        private int currentStreakCounter;

        protected override MissionType TO
        {
            get
            {
                return MissionType.WinStreak;
            }
        }

        public override TUO QO
        {
            get
            {
                return new TUO("missions.title.winstreak");
            }
        }

        public override bool MO
        {
            get
            {
                return true;
            }
        }

        public ATO(DZY data, IEnumerable<RXO> tiers)
        {
            // These keys match the ones IO writes, so a rename on one side alone would stop a
            // saved mission from restoring its numbers.
            data.WY(ref targetStreak, "targetStreak", null);
            data.WY(ref this.currentStreakCounter, "currentStreakCounter", null);
        }

        public ATO(NXO definition, IEnumerable<RXO> tiers, KQO playerChar)
        {
            List<RXO> unlockedTiers = new List<RXO>();
            foreach (RXO current in tiers)
            {
                if (current.DY <= playerChar.BY && current.KY)
                {
                    unlockedTiers.Add(current);
                }
            }
            unlockedTiers.Sort((RXO left, RXO right) => string.Compare(left.ZY, right.ZY, StringComparison.Ordinal));
            // A fresh mission takes its target from definition.ZO and starts with an empty run.
            targetStreak = definition.ZO;
            currentStreakCounter = 0;
        }

        public override int BO(NMO hud)
        {
            return this.currentStreakCounter;
        }

        public override int EO
        {
            get
            {
                return targetStreak;
            }
        }

        protected override VTO IO(bool binary)
        {
            VTO hash = new VTO(VTO.HashType.CO, binary, false);
            hash.SO("targetStreak", targetStreak);
            hash.SO("currentStreakCounter", currentStreakCounter);
            return hash;
        }

        public override TUO CY()
        {
            return new TUO("missions.description.winstreak", targetStreak);
        }

        public override string OY()
        {
            return string.Format("WinStreak_{0}", targetStreak);
        }

        protected override bool YY(KQO playerChar, JQO opponentChar, EJO result)
        {
            // Breaking a nonzero run also counts as a change, so the caller learns that a run was
            // lost; only a report with Z not 1 while the run is already 0 returns false.
            bool changed = opponentChar.Z == 1 || currentStreakCounter > 0;
            // Example: target 3, run 2, Z is 1 gives 3, which meets the target on the next line;
            // any other Z drops the run to 0.
            currentStreakCounter = ((opponentChar.Z != 1) ? 0 : (currentStreakCounter + 1));
            if (currentStreakCounter >= targetStreak)
            {
                NO = CTO.CO;
            }
            return changed;
        }

        protected override bool ZY(KQO playerChar)
        {
            return false;
        }
    }
}
