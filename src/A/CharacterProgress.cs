/*
 * Holds one character's upgrade level, duplicate count and purchase count. It reads them from a
 * DZY record and writes them into a hashed VTO. It also derives unlock state and stat bonuses from
 * the level. Level 0 is locked and 1 is the base level; EffectiveLevel subtracts one only above
 * level 1.
 */
namespace A
{
    using System;
    using System.Linq;

    [Serializable, Renamable]
    public sealed class CharacterProgress
    {
        public static CharacterProgress Default = new CharacterProgress();
        public int UpgradeLevel;
        public int Duplicates;
        public int Purchases;

        public CharacterProgress()
        {
            this.UpgradeLevel = 0;
            // The default is level 0 with one duplicate; IsDefault tests exactly this pair.
            this.Duplicates = 1;
        }

        public CharacterProgress(DZY data)
        {
            data.WY(ref this.UpgradeLevel, "upgradeLevel", null);
            data.WY(ref this.Duplicates, "duplicates", null);
            data.WY(ref this.Purchases, "purchases", null);
        }

        public VTO ToHashed(bool value)
        {
            VTO vto = new VTO(VTO.HashType.CO, value, false);
            vto.SO("upgradeLevel", this.UpgradeLevel);
            vto.SO("duplicates", this.Duplicates);
            vto.SO("purchases", this.Purchases);
            return vto;
        }

        public void GetStatBonuses(SJO stats, out int first, out int second)
        {
            int firstOverflow;
            // Example: PO 10, AO 5, EffectiveLevel 4. First applies 2 with overflow 2; second
            // applies 4 with none. The overflows swap to give 2 and 6, and the caps 12-PO = 2 and
            // 12-AO = 7 leave 2 and 6.
            first = this.ClampToMax(stats.PO, this.EffectiveLevel, out firstOverflow);
            int secondOverflow;
            second = this.ClampToMax(stats.AO, this.EffectiveLevel, out secondOverflow);
            first += secondOverflow;
            second += firstOverflow;
            int firstLimit = 12 - stats.PO;
            int secondLimit = 12 - stats.AO;
            first = Math.Min(firstLimit, first);
            second = Math.Min(secondLimit, second);
        }

        private int ClampToMax(int current, int amount, out int overflow)
        {
            // Applies amount unless current plus amount passes 12, then only what reaches 12; the
            // rest comes back as overflow.
            int applied = (current + amount) > 12 ? (12 - current) : amount;
            overflow = amount - applied;
            return applied;
        }

        public static bool IsAboveBaseLevel(int level)
        {
            return (level > 1);
        }

        public bool NeedsMoreDuplicatesForMax(RJO definition)
        {
            // Sums the definition.I entries from the current level on: I = [1, 2, 3, 4] at level 1
            // needs 9.
            int required = definition.I.Skip(this.UpgradeLevel).Sum();
            return (this.Duplicates < required);
        }

        public bool IsDefault()
        {
            return ((this.UpgradeLevel == 0) && (this.Duplicates == 1));
        }

        public bool CanUpgrade(RJO definition)
        {
            int? required = definition.AO(this.UpgradeLevel);
            // A null from AO always blocks the upgrade.
            return (required.HasValue && (this.Duplicates >= required.Value));
        }

        public bool IsUnlocked
        {
            get
            {
                return (this.UpgradeLevel > 0);
            }
        }

        public bool AboveBaseLevel
        {
            get
            {
                return IsAboveBaseLevel(this.UpgradeLevel);
            }
        }

        public int EffectiveLevel
        {
            get
            {
                // Levels 1 and 2 both give 1; level 3 gives 2 and level 0 gives 0.
                if (this.AboveBaseLevel)
                {
                    return (this.UpgradeLevel - 1);
                }
                return this.UpgradeLevel;
            }
        }

        public bool IsBaseLevel
        {
            get
            {
                return (this.UpgradeLevel == 1);
            }
        }
    }
}
