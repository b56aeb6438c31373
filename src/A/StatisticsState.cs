using System;
using GameLogic;
using GameLogic.Battle;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Lifetime battle and titan statistics shown on the profile, kept up from the operations the
    /// player applies.
    /// </summary>
    public sealed class StatisticsState : ERI
    {
        [Json] public int PvpWins { get; private set; }
        [Json] public int PvpLosses { get; private set; }
        [Json] public int CurrentPvpWinStreak { get; private set; }
        [Json] public int LongestPvpWinStreak { get; private set; }
        [Json] public int HighestTrophies { get; private set; }
        [Json] public int HighestCombo { get; private set; }
        [Json] public int TitansDefeated { get; private set; }
        [Json] public int FinalStrikesAgainstTitan { get; private set; }
        [Json] public int HighestTitanBattleDamage { get; private set; }
        [Json(Optional = true)] public StrongestTitanBattle StrongestTitanDefeated { get; private set; }

        /// <summary>
        /// Runs after each applied operation. The combo counts in every kind of battle; a titan
        /// battle won is the final strike against the titan.
        /// </summary>
        public void Update(DNF operation)
        {
            switch (operation.OperationType)
            {
                case OperationType.FinishBattle:
                {
                    var result = ((VVF)operation).AA;
                    HighestCombo = Math.Max(result.CA, HighestCombo);
                    switch (result.BA)
                    {
                        case BattleType.PvP:
                            if (result.Z)
                            {
                                PvpWins++;
                                CurrentPvpWinStreak++;
                                LongestPvpWinStreak = Math.Max(CurrentPvpWinStreak, LongestPvpWinStreak);
                            }
                            else
                            {
                                PvpLosses++;
                                CurrentPvpWinStreak = 0;
                            }
                            break;
                        case BattleType.Titan:
                            var titanResult = (KVF)result;
                            HighestTitanBattleDamage = Math.Max(titanResult.PA, HighestTitanBattleDamage);
                            if (titanResult.Z)
                            {
                                FinalStrikesAgainstTitan++;
                            }
                            break;
                    }
                    break;
                }
                case OperationType.ApplyPendingOperations:
                    foreach (var pendingOperation in ((ApplyPendingOperationsOperation)operation).Operations)
                    {
                        if (pendingOperation is HRI titan)
                        {
                            TitanResult(titan);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only a defeated titan counts. The strongest is the one with the most health; a tie keeps
        /// the earlier one.
        /// </summary>
        private void TitanResult(HRI titan)
        {
            if (titan.KA)
            {
                return;
            }

            TitansDefeated++;
            if (StrongestTitanDefeated == null || titan.MaxHealth > StrongestTitanDefeated.MaxHealth)
            {
                StrongestTitanDefeated = new StrongestTitanBattle
                {
                    EnemyId = titan.EnemyConfigId,
                    Stars = titan.Stars,
                    MaxHealth = titan.MaxHealth
                };
            }
        }

        public void UpdateHighestTrophies(int trophies)
        {
            HighestTrophies = Math.Max(trophies, HighestTrophies);
        }
    }
}
