/*
 * Builds and runs a scripted onboarding battle whose behaviour depends on the level index
 * DI.Index. The constructor fills UA with the allowed elements and XA with one list of enemy
 * places per wave, taken from the level's configuration. The overrides then adjust the base class
 * by index: index 1 starts columns at 1 and notifies battleView when EI succeeds, indices from 2
 * up enable HI and GI, index 2 scripts element colours, and index 3 swaps in a health-based damage
 * formula. Any index that an override does not test falls through to the base behaviour.
 */
using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Map;
using JetBrains.Annotations;

namespace A
{
    public sealed class TAF : IVF
    {
        /// <summary>
        /// Used only to call BKF when EI succeeds on index 1.
        /// </summary>
        private readonly WAF battleView;

        /// <summary>
        /// Global place numbers (wave*7 + place) that YI colours red on index 2. BluePlaces holds
        /// the blue numbers, every other number is green, and the two sets share no number.
        /// </summary>
        private static readonly ICollection<int> RedPlaces
            = new HashSet<int>
              {
                0, 3, 5, 9, 12, 13, 14, 15, 17, 27, 30, 32
              };

        private static readonly ICollection<int> BluePlaces
            = new HashSet<int>
              {
                2, 4, 7, 10, 18, 20, 22, 23, 26, 29
              };

        /// <summary>
        /// Fifteen elements that SI hands out in this order on index 2 before falling back to the
        /// base class.
        /// </summary>
        private static readonly List<ElementType> ScriptedElements
            = new List<ElementType>
              {
                ElementType.Red,
                ElementType.Blue,
                ElementType.Green,
                ElementType.Red,
                ElementType.Green,
                ElementType.Blue,
                ElementType.Blue,
                ElementType.Green,
                ElementType.Green,
                ElementType.Blue,
                ElementType.Red,
                ElementType.Green,
                ElementType.Red,
                ElementType.Red,
                ElementType.Green
              };

        public TAF(
            [NotNull] OVF       rng,
            [NotNull] BattleState       battleConfig,
            [NotNull] XNF       playerProfile,
            [NotNull] WAF battleView)
            : base(rng, battleConfig, playerProfile)
        {
            this.battleView = battleView;
            // Red, green and blue are always added; index 3 also adds purple, and index 4 or
            // higher adds purple and yellow.
            UA.Add(ElementType.Red);
            UA.Add(ElementType.Green);
            UA.Add(ElementType.Blue);
            if (DI.Index > 2)
            {
                UA.Add(ElementType.Purple);
            }
            if (DI.Index > 3)
            {
                UA.Add(ElementType.Yellow);
            }

            LevelConfiguration tutorialBattle
                = DA.Map.IA(DI);

            ZA
                = DA
                 .Map.FA(DI.ProvinceId)
                 .AttackHeroesWithHigherHealth;

            int numberOfWaves
                = tutorialBattle.NumberOfWaves;
            // One inner list per wave, sized by NumberOfWaves; with zero waves XA stays empty.
            XA = new List<List<TVF>>(numberOfWaves);
            for (int i = 0; i < numberOfWaves; i++)
            {
                // Only the last wave uses the boss formation and the boss definitions; every
                // earlier wave gets its formation from QE over the common formation ids.
                bool lastWave = (i == numberOfWaves - 1);
                VBF formation
                    = DA.Battle.WaveFormations
                        [lastWave
                             ? tutorialBattle.BossFormationId
                             : QE(tutorialBattle.CommonFormationIds)];
                int enemyCount = formation.EnemyPositions.Count;
                List<TVF> battlePlaces
                    = new List<TVF>(enemyCount);
                List<int> diceOffsets
                    = VI(enemyCount, true);
                // Each place's column is its VI entry plus this first column, which is 1 on index
                // 1 and 2 otherwise, so an entry of 0 lands in column 1 or 2.
                int firstColumn
                    = GetFirstColumn();
                for (int j = 0; j < enemyCount; j++)
                {
                    BBF pos
                        = formation.EnemyPositions[j];
                    HMF enemyState;
                    if (lastWave)
                    {
                        enemyState
                            = tutorialBattle
                             .BossEnemyDefinitions[pos.EnemyIndex];
                    }
                    else
                    {
                        string enemyId;
                        // When pos.Z is set, the candidates are the common enemies whose
                        // SizeInColumns equals the slot's width, and QE picks among them;
                        // otherwise EnemyIndex selects a common enemy directly.
                        if (pos.Z)
                        {
                            // We need to find out which dude we need to
                            // place.

                            List<string> enemies
                                = new List<string>();

                            foreach (string commonEnemyId
                                     in tutorialBattle
                                        .CommonEnemyIds)
                            {
                                int enemyWidth
                                    = DA
                                     .Battle.Enemies[commonEnemyId]
                                     .SizeInColumns;
                                if (enemyWidth == pos.SizeInColumns)
                                {
                                    enemies.Add(commonEnemyId);
                                }
                            }

                            enemyId = QE(enemies);
                        }
                        else
                        {
                            enemyId
                                = tutorialBattle
                                 .CommonEnemyIds[pos.EnemyIndex];
                        }

                        int level
                            = tutorialBattle
                             .CommonEnemiesLevel;
                        int levelDeviation
                            = tutorialBattle
                             .CommonEnemiesLevelDeviation;
                        // With deviation d the offset is EA(2d+1) - d. For d = 2 the call is
                        // EA(5), so a return of 0 gives -2 and a return of 4 gives +2. Max keeps
                        // the level at least 1, so a base level of 1 with an offset of -2 stays 1,
                        // and zero deviation leaves the configured level.
                        if (levelDeviation > 0)
                        {
                            int levelOffset
                                = OA.EA(levelDeviation*2 + 1)
                                - levelDeviation;
                            level = System.Math.Max(1, level + levelOffset);
                        }

                        // Common enemies always get ascension and special level 1; only Id and
                        // Level vary between them.
                        enemyState = new HMF
                                     {
                                         Id           = enemyId,
                                         Level        = level,
                                         AscensionLevel
                                                      = 1,
                                         SpecialLevel = 1
                                     };
                    }

                    RMF hero = DA.Battle.Enemies[enemyState.Id];
                    JMF party = hero.CA(0);
                    battlePlaces.Add(
                        new TVF(
                            hero,
                            enemyState,
                            DA.Battle,
                            DA.CharacterLevelUp,
                            pos,
                            party,
                            diceOffsets[j] + firstColumn,
                            null,
                            j,
                            1000));
                }

                XA.Add(battlePlaces);
            }
        }

        public override BattleType II
        {
            get { return BattleType.OnBoardingTutorial; }
        }

        protected override BattleActionResultCode JI(BattleActionState action)
        {
            // Every player action routed to JI throws CNF; none is handled.
            throw new CNF(
                "Unknown player action " + action.ActionType);
        }

        private int GetFirstColumn()
        {
            return DI.Index == 1 ? 1 : 2;
        }

        protected override bool EI(TVF place)
        {
            // The base runs first, and battleView is notified only on index 1 and only when the
            // base returned true.
            bool res = base.EI(place);

            if (DI.Index == 1 && res)
            {
                battleView.BKF();
            }

            return res;
        }

        protected override int CI(
            TVF   place,
            RVF  actor,
            bool isCritical)
        {
            if (DI.Index != 3)
            {
                return base.CI(place, actor, isCritical);
            }

            // Index 3 damage ignores place and isCritical and scales with the actor's current
            // health, using integer division. At 300 health the base is 100, the deviation is 10
            // and the offset is EA(21) - 10. At 2 health the base is 0, the deviation is raised to
            // 1, and the final Max keeps damage at least 1.
            int baseDamage = actor.CurrentHealth/3;
            int deviation = System.Math.Max(1, baseDamage/10);
            int offset = OA.EA(deviation*2 + 1) - deviation;
            return System.Math.Max(1, baseDamage + offset);
        }

        /// <summary>
        /// Empty override, so whatever the base RI does is skipped in this battle.
        /// </summary>
        protected override void RI(TVF place)
        {
        }

        protected override void HI(NUF action, int delta)
        {
            // Below index 2, HI and GI both return early and never reach the base class.
            if (!ActionsEnabled())
            {
                return;
            }

            base.HI(action, delta);
        }

        protected override void GI(
            List<NUF> actions,
            int                delta)
        {
            if (!ActionsEnabled())
            {
                return;
            }

            base.GI(actions, delta);
        }

        private bool ActionsEnabled()
        {
            return DI.Index >= 2;
        }

        protected override ElementType YI(
            int place,
            int wave)
        {
            // On index 2, wave 1 place 3 gives number 10, which is in BluePlaces; wave 0 place 0
            // is red and wave 0 place 1 is green.
            if (DI.Index == 2)
            {
                int globalNumber = wave*7 + place;
                if (RedPlaces.Contains(globalNumber))
                {
                    return ElementType.Red;
                }
                
                if (BluePlaces.Contains(globalNumber))
                {
                    return ElementType.Blue;
                }
                
                return ElementType.Green;
            }

            return base.YI(place, wave);
        }

        /// <summary>
        /// Next position in ScriptedElements; it only ever increases, so the script runs once per
        /// instance.
        /// </summary>
        private int scriptedElementIndex;

        protected override ElementType SI()
        {
            // After fifteen calls on index 2 the list is used up and SI defers to the base class.
            if (DI.Index == 2 && ScriptedElements.Count > scriptedElementIndex)
            {
                ElementType res = ScriptedElements[scriptedElementIndex];
                scriptedElementIndex++;
                return res;
            }

            return base.SI();
        }
    }
}
