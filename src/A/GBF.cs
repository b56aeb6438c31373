/*
 * Sets up and scores a PvP battle against an opponent's stored team on top of the IVF base. The
 * constructor builds a single wave in XA from the opponent's hero and troop definitions, placed on
 * the enemy positions of the AA battle layout. It also copies loot and trophy values from
 * OpponentData. WI rises once QI passes the configured tie-breaker start. SC replays actions over
 * a fresh GVF, and PC returns an MZF with loot only on victory and with the trophies for a win or
 * a defeat.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Items;

namespace A
{
    public sealed class GBF : IVF
    {
        private int _trophiesOnWin;
        private int _trophiesOnDefeat;
        private HBF _opponentData;
        /// <summary>
        /// The tie-breaker start and the per-mil increment come from the battle config and are used
        /// only by WI.
        /// </summary>
        private int _tieBreakerStartTurns;
        private int _tieBreakerDamageIncrementPerTurnPerMil;

        public GBF(OVF gameData, RBF clientCommand, XNF gameConfig)
            : base(gameData, clientCommand, gameConfig)
        {
            UA.Add(ElementType.Red);
            UA.Add(ElementType.Green);
            UA.Add(ElementType.Blue);
            UA.Add(ElementType.Yellow);
            UA.Add(ElementType.Purple);

            _tieBreakerStartTurns = gameConfig.Battle.PvpTieBreakerStartTurns;
            _tieBreakerDamageIncrementPerTurnPerMil = gameConfig.Battle.PvpTieBreakerDamageIncrementPerTurnPerMil;

            // Initialize enemies data in a single wave
            XA = new List<List<TVF>>(1);

            VBF outpostBattle = DA.Battle.AA;
            // Team size comes from HeroDefinitions, and TroopDefinitions is read at the same
            // index. TroopDefinitions therefore needs at least as many entries.
            int enemyCount = clientCommand.OpponentData.Team.HeroDefinitions.Count;
            List<int> enemyPromotions = VI(enemyCount, false);

            List<TVF> heroDataList = new List<TVF>(enemyCount);

            for (int i = 0; i < enemyCount; i++)
            {
                // Each enemy's slot is its index shifted by the offset from GetEnemyPositionIndex,
                // so the team sits around the middle of EnemyPositions.
                int positionIndex = GetEnemyPositionIndex(i, enemyCount);
                BBF position = outpostBattle.EnemyPositions[positionIndex];

                HeroDefinition enemyTeamHeroDef = clientCommand.OpponentData.Team.HeroDefinitions[i];
                TroopState enemyTeamTroopDef = clientCommand.OpponentData.Team.TroopDefinitions[i];

                // The troop is built from the battle troop config matching the definition's Id,
                // the definition itself and DA.TroopLevelUp.
                TroopInformation enemyTroop = new TroopInformation(DA.Battle.Troops[enemyTeamTroopDef.Id], enemyTeamTroopDef, DA.TroopLevelUp);

                RMF enemyHero = RMF.RA(DA.Battle.Heroes[enemyTeamHeroDef.Id], DA.Battle);
                enemyHero.HA(DA.Battle.CharacterSpecials);
                HMF heroSkills = HMF.AA(enemyTeamHeroDef);

                JMF statistics = enemyHero.CA(0);
                // Each enemy gets the promotion at its own index in the list VI built for this
                // team size, plus its index i and the value 1000.
                heroDataList.Add(new TVF(enemyHero, heroSkills, DA.Battle, DA.CharacterLevelUp, position, statistics, enemyPromotions[i], enemyTroop, i, 1000));
            }

            XA.Add(heroDataList);

            // LA and QA hold the opponent's food and iron loot; PC pays them out only on victory.
            LA = clientCommand.OpponentData.FoodLoot;
            QA = clientCommand.OpponentData.IronLoot;

            _trophiesOnWin = clientCommand.OpponentData.TrophiesOnWin;
            _trophiesOnDefeat = clientCommand.OpponentData.TrophiesOnDefeat;

            // Kept so PC can return the opponent's data in the MZF.
            _opponentData = clientCommand.OpponentData;
        }

        public override BattleType II => BattleType.PvP;

        /// <summary>
        /// Stays at 1000 while QI is at most the start value, then grows by the increment per unit
        /// above it. For example, start 10, increment 50 and QI 14 give 1000 + 50 * (14 - 10) =
        /// 1200.
        /// </summary>
        public override int WI => 1000 + _tieBreakerDamageIncrementPerTurnPerMil * (Math.Max(QI, _tieBreakerStartTurns) - _tieBreakerStartTurns);

        /// <summary>
        /// Offset is 2 - quantity / 2 with integer division. Three enemies start at 1 and take
        /// slots 1 to 3, five take 0 to 4, and one takes slot 2.
        /// </summary>
        private static int GetEnemyPositionIndex(int index, int quantity)
        {
            int startOffset = 2 - (quantity / 2);
            return startOffset + index;
        }

        protected override void RI(TVF enemy)
        {
            // Nothing to do. PvP battle has no rewards to hand out to the player.
        }

        /// <summary>
        /// No action type is accepted, so even a ReviveHeroes action throws CNF.
        /// </summary>
        protected override BattleActionResultCode JI(BattleActionState action)
        {
            switch (action.ActionType)
            {
                default:
                    throw new CNF("Unknown player action " + action.ActionType);
            }
        }

        [PUF]
        public static MZF SC(RBF clientCommand, XNF gameConfig, List<BattleActionState> actions, bool halveFinalScore = false)
        {
            GBF logic = new GBF(new GVF(), clientCommand, gameConfig);
            logic.GA = halveFinalScore;
            IVF.SC(logic, actions);
            return logic.PC();
        }

        /// <summary>
        /// Victory needs JC() to be false and at least one ended round. Unlike the PvE result, only
        /// enemies without GF are counted per element, and no enemy health totals are kept.
        /// </summary>
        public MZF PC()
        {
            int lastRoundEnded = FC();
            bool battleIsVictory = !JC() && lastRoundEnded > 0;

            bool aborted = !battleIsVictory && WC();

            Dictionary<ElementType, int> lastEnemyCountByElement = new Dictionary<ElementType, int>();

            foreach (List<TVF> enemies in XA)
            {
                foreach (TVF character in enemies)
                {
                    if (character.GF)
                        continue;

                    if (!lastEnemyCountByElement.TryGetValue(character.HF, out int count))
                        lastEnemyCountByElement[character.HF] = 1;
                    else
                        lastEnemyCountByElement[character.HF] = count + 1;
                }
            }

            // Loot is zero on any non-victory, while trophies switch between the win and defeat
            // values.
            int foodLoot = battleIsVictory ? LA : 0;
            int ironLoot = battleIsVictory ? QA : 0;
            int trophies = battleIsVictory ? _trophiesOnWin : _trophiesOnDefeat;

            int lastPlayerHealth = 0, playerMaxHealth = 0;

            foreach (UVF character in Heroes)
            {
                playerMaxHealth += character.MaxHealth;

                if (character.GF)
                    lastPlayerHealth += character.CurrentHealth;
            }

            return new MZF(DI, battleIsVictory, foodLoot, ironLoot, trophies, aborted, lastEnemyCountByElement, lastRoundEnded, lastPlayerHealth, playerMaxHealth, _opponentData, CA);
        }
    }
}
