/*
 * Sets a goal that is either unlocking a specific tier or reaching a BY level, and checks it only
 * on race reports by comparing playerChar.BY with targetXpLevel. The fresh constructor picks the
 * nearest tier with KY set above the player's BY; if none exists, it falls back to BY + 1 with no
 * tier identifier. IsXpLevelGoal chooses which description and key to show, and BO and EO return
 * 0.
 */
namespace A
{
    using System.Collections.Generic;

    public sealed class ZTO : IUO
    {
        private string tierIdentifier;

        private int targetXpLevel;

        /// <summary>
        /// Set only by the load constructor when model.SO holds the identifier; it stays null for a
        /// fresh mission.
        /// </summary>
        private RXO tier;

        private bool IsXpLevelGoal
        {
            get
            {
                // This is an XP goal when there is no identifier, or when the loaded tier's DY
                // differs from the saved target; a fresh mission with an identifier has tier null
                // and is treated as a tier goal.
                return string.IsNullOrEmpty(tierIdentifier) || (tier != null && tier.DY != this.targetXpLevel);
            }
        }

        protected override MissionType TO
        {
            get
            {
                return MissionType.UnlockTier;
            }
        }

        public override TUO QO
        {
            get
            {
                return new TUO("missions.title.unlocktier");
            }
        }

        public override bool MO
        {
            get
            {
                return false;
            }
        }

        public ZTO(DZY data, FJO model)
        {
            data.WY(ref tierIdentifier, "tierIdentifier", null);
            data.WY(ref targetXpLevel, "targetXpLevel", null);
            RXO foundTier;
            if (!string.IsNullOrEmpty(tierIdentifier) && model.SO.TryGetValue(tierIdentifier, out foundTier))
            {
                tier = foundTier;
            }
        }

        public ZTO(IEnumerable<RXO> tiers, KQO playerChar)
        {
            foreach (RXO current in tiers)
            {
                if (current.KY)
                {
                    // Keeps the smallest DY above BY among tiers with KY set. Example: BY 4 and DY
                    // values 3, 7, 5 take 7, then 5, giving target 5 and that tier's ZY.
                    if (targetXpLevel == 0 || current.DY < targetXpLevel)
                    {
                        if (current.DY > playerChar.BY)
                        {
                            tierIdentifier = current.ZY;
                            targetXpLevel = current.DY;
                        }
                    }
                }
            }
            // No tier lies above the player, so the goal becomes BY + 1 with a null identifier.
            if (targetXpLevel <= 0)
            {
                targetXpLevel = playerChar.BY + 1;
            }
        }

        public override int BO(NMO hud)
        {
            return 0;
        }

        public override int EO
        {
            get
            {
                return 0;
            }
        }

        protected override VTO IO(bool binary)
        {
            VTO hash = new VTO(VTO.HashType.CO, binary, false);
            hash.SO("targetXpLevel", targetXpLevel);
            // Left out when empty; the load constructor then keeps the field's default null.
            if (!string.IsNullOrEmpty(tierIdentifier))
            {
                hash.SO("tierIdentifier", tierIdentifier);
            }
            return hash;
        }

        public override TUO CY()
        {
            if (IsXpLevelGoal)
            {
                return new TUO("missions.description.reachxp", targetXpLevel);
            }
            return new TUO("missions.description.unlocktier", new TUO(UUO.CZ(tierIdentifier)));
        }

        public override string OY()
        {
            if (IsXpLevelGoal)
            {
                return "ReachNextXpLevel";
            }
            return "UnlockTier_" + tierIdentifier;
        }

        protected override bool YY(KQO playerChar, JQO opponentChar, EJO result)
        {
            // Example: target 5 and BY 5 set NO and report a change.
            if (playerChar.BY < targetXpLevel)
            {
                return false;
            }
            NO = CTO.CO;
            return true;
        }

        protected override bool ZY(KQO playerChar)
        {
            return false;
        }
    }
}
