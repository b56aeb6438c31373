using System;
using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// An alliance titan: its strength, the damage it has taken and the players who hit it hardest
    /// (TopPlayers, highest damage first).
    /// </summary>
    public sealed class GRI
    {
        [Json] public string Id { get; private set; }
        [Json] public string EnemyConfigId { get; private set; }
        [Json] public int Level { get; private set; }
        [Json] public int Stars { get; private set; }
        [Json] public int MapPositionIndex { get; private set; }
        [Json] public int MaxHealth { get; private set; }
        [Json] public int DamageReceived { get; private set; }
        [Json] public long EscapeTime { get; private set; }
        [Json] public List<YRI> TopPlayers { get; private set; }
        [Json] public int PlayerDamage { get; private set; }
        [Json] public bool Processed { get; private set; }

        public GRI()
        {
        }

        public GRI(string id, string enemyConfigId, int level, int stars, int mapPositionIndex, int maxHealth, int damageReceived, long escapeTime, List<YRI> topPlayers, int playerDamage, bool processed)
        {
            Id = id;
            EnemyConfigId = enemyConfigId;
            Level = level;
            Stars = stars;
            MapPositionIndex = mapPositionIndex;
            MaxHealth = maxHealth;
            DamageReceived = damageReceived;
            EscapeTime = escapeTime;
            TopPlayers = topPlayers;
            PlayerDamage = playerDamage;
            Processed = processed;
        }

        /// <summary>
        /// Health left, never below zero.
        /// </summary>
        public int YA => Math.Max(0, MaxHealth - DamageReceived);

        public int PA => YA;

        /// <summary>
        /// Adds a hit of the player to the titan and to the player's total, and keeps TopPlayers
        /// to the best three totals, each player once; on equal damage the newer total ranks
        /// higher.
        /// </summary>
        public void SA(int damage, string playerId)
        {
            DamageReceived += damage;
            PlayerDamage += damage;

            var inserted = false;
            for (var position = 0; position < 3; position++)
            {
                if (position == TopPlayers.Count)
                {
                    if (!inserted)
                    {
                        TopPlayers.Add(new YRI(playerId, PlayerDamage));
                    }
                    break;
                }

                var entry = TopPlayers[position];
                if (entry.PlayerId == playerId)
                {
                    entry.Damage = PlayerDamage;
                    if (inserted)
                    {
                        TopPlayers.RemoveAt(position);
                    }
                    break;
                }

                if (!inserted && entry.Damage <= PlayerDamage)
                {
                    TopPlayers.Insert(position, new YRI(playerId, PlayerDamage));
                    position++;
                    inserted = true;
                }
            }

            while (TopPlayers.Count > 3)
            {
                TopPlayers.RemoveAt(3);
            }
        }
    }
}
