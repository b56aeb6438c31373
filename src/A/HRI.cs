using System.Collections.Generic;
using GameLogic;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// End of an alliance titan hunt, kept for the player until applied: how the titan fared, the
    /// best players, this player's damage and contribution, and the loot tier earned.
    /// TopPlayers is sorted by damage, highest first.
    /// </summary>
    public sealed class HRI : ZNF
    {
        [Json] public string EnemyConfigId;
        [Json] public int Stars;
        [Json] public int MaxHealth;
        [Json] public int DamageReceived;
        [Json] public List<YRI> TopPlayers;
        [Json] public int PlayerDamage;
        [Json] public int Contribution;
        [Json] public int RewardTier;

        /// <summary>
        /// The loot given when the result was applied.
        /// </summary>
        public List<XCI> I;

        [UsedImplicitly]
        public HRI()
        {
        }

        [PUF]
        public HRI(string id, string enemyConfigId, int stars, int maxHealth, int damageReceived, List<YRI> topPlayers, int playerDamage, int contribution, int rewardTier) : base(id)
        {
            EnemyConfigId = enemyConfigId;
            Stars = stars;
            MaxHealth = maxHealth;
            DamageReceived = damageReceived;
            TopPlayers = topPlayers;
            PlayerDamage = playerDamage;
            Contribution = contribution;
            RewardTier = rewardTier;
        }

        public override PendingOperationType OperationType => PendingOperationType.TitanResult;

        /// <summary>
        /// The titan escaped unless its damage reached its health.
        /// </summary>
        public bool KA => MaxHealth > DamageReceived;

        /// <summary>
        /// The loot of the tier is given whether or not the titan escaped.
        /// </summary>
        public override void Z(HNF a)
        {
            I = a.LF.GiveTitanLoot(RewardTier);
            a.MissionsState.WA(this);
        }
    }
}
