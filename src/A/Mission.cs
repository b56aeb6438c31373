using System;
using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Missions;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A mission being done: the count towards its goal. Goals about buildings and heroes read the
    /// state, the others count the mission events they are given.
    /// </summary>
    public sealed class Mission : TII
    {
        private HNF _state;

        [Json] private int _currentAmount;

        public string TrackId { get; private set; }

        public MissionDefinition Definition { get; private set; }

        SJI TII.Definition => Definition;

        /// <summary>
        /// Capped at the goal for display; IA compares the raw count.
        /// </summary>
        public int AA => Math.Min(_currentAmount, FA);

        public int FA => Definition.GoalAmount;

        public bool IA => _currentAmount >= FA;

        /// <summary>
        /// Gems count a thousand times food or iron: 100 food, 50 iron and 2 gems give 2150.
        /// </summary>
        public int JA => Definition.FoodReward + Definition.IronReward + Definition.GemReward * 1000;

        public void Initialize(HNF state, string trackId, MissionDefinition definition)
        {
            _state = state;
            TrackId = trackId;
            Definition = definition;

            CheckGoal();
        }

        /// <summary>
        /// Goals read from the state. Upgrade and hero goals keep the highest level seen.
        /// </summary>
        public void CheckGoal()
        {
            switch (Definition.Goal)
            {
                case MissionGoal.ConstructBuildings:
                {
                    var count = 0;
                    foreach (var building in _state.VA.QA(Definition.GoalSubject, true))
                    {
                        if (building.Level > 0)
                        {
                            count++;
                        }
                    }
                    _currentAmount = count;
                    break;
                }
                case MissionGoal.UpgradeBuilding:
                    foreach (var building in _state.VA.QA(Definition.GoalSubject, true))
                    {
                        _currentAmount = Math.Max(_currentAmount, building.Level);
                    }
                    break;
                case MissionGoal.LevelUpHero:
                case MissionGoal.AscendHero:
                    foreach (var owned in _state.HeroesState.OwnedIdToHeroDefinitions.Values)
                    {
                        var hero = owned.HeroDefinition;
                        if (XUF.IA(hero.Id, _state.Config.Battle.Heroes).IsTrainer)
                        {
                            continue;
                        }
                        var level = Definition.Goal == MissionGoal.LevelUpHero ? hero.Level : hero.AscensionLevel;
                        _currentAmount = Math.Max(_currentAmount, level);
                    }
                    break;
            }
        }

        public void Update(object missionEvent)
        {
            var campaignEnd = missionEvent as MII;
            var questEnd = missionEvent as CJI;
            var pvpEnd = missionEvent as AJI;

            switch (Definition.Goal)
            {
                case MissionGoal.LevelUpHero:
                case MissionGoal.AscendHero:
                    if (missionEvent is PII)
                    {
                        CheckGoal();
                    }
                    break;
                case MissionGoal.AccumulateResource:
                case MissionGoal.SpendResource:
                    if (missionEvent is ResourceMissionEvent resource && resource.Type.ToString() == Definition.GoalSubject)
                    {
                        // Spending comes as a negative amount: -30 adds 30 to a spending goal.
                        _currentAmount += Math.Max(0, Definition.Goal == MissionGoal.AccumulateResource ? resource.Amount : -resource.Amount);
                    }
                    break;
                case MissionGoal.TrainHeroes:
                    if (missionEvent is NII trained)
                    {
                        _currentAmount += trained.I;
                    }
                    break;
                case MissionGoal.UseBattleItems:
                    if (missionEvent is VII itemsUsed)
                    {
                        _currentAmount += itemsUsed.I;
                    }
                    break;
                case MissionGoal.UseSummons:
                    if (missionEvent is RJI summons)
                    {
                        _currentAmount += summons.I;
                    }
                    break;
                case MissionGoal.CollectItemsFromBattles:
                    if (campaignEnd != null)
                    {
                        _currentAmount += campaignEnd.Z;
                    }
                    else if (questEnd != null)
                    {
                        _currentAmount += questEnd.Z;
                    }
                    break;
                case MissionGoal.PlayPveBattles:
                    if (missionEvent is BII || missionEvent is EJI)
                    {
                        _currentAmount++;
                    }
                    break;
                case MissionGoal.WinPveBattles:
                case MissionGoal.WinConsecutivePveBattles:
                {
                    bool? victory = null;
                    if (campaignEnd != null)
                    {
                        victory = campaignEnd.I;
                    }
                    else if (questEnd != null)
                    {
                        victory = questEnd.I;
                    }
                    CountVictory(victory, MissionGoal.WinConsecutivePveBattles);
                    break;
                }
                case MissionGoal.KillPveEnemies:
                    if (campaignEnd != null)
                    {
                        CountKills(campaignEnd.KA);
                    }
                    else if (questEnd != null)
                    {
                        CountKills(questEnd.KA);
                    }
                    break;
                case MissionGoal.KillEnemies:
                    if (campaignEnd != null)
                    {
                        CountKills(campaignEnd.KA);
                    }
                    else if (questEnd != null)
                    {
                        CountKills(questEnd.KA);
                    }
                    else if (pvpEnd != null)
                    {
                        CountKills(pvpEnd.Z);
                    }
                    break;
                case MissionGoal.PlayPvpBattles:
                    if (missionEvent is KJI)
                    {
                        _currentAmount++;
                    }
                    break;
                case MissionGoal.WinPvpBattles:
                case MissionGoal.WinConsecutivePvpBattles:
                    if (pvpEnd != null)
                    {
                        CountVictory(pvpEnd.I, MissionGoal.WinConsecutivePvpBattles);
                    }
                    break;
                case MissionGoal.KillPvpEnemies:
                    if (pvpEnd != null)
                    {
                        foreach (var kills in pvpEnd.Z.Values)
                        {
                            _currentAmount += kills;
                        }
                    }
                    break;
                case MissionGoal.PlayTitanBattles:
                    if (missionEvent is FJI)
                    {
                        _currentAmount++;
                    }
                    break;
                case MissionGoal.KillTitans:
                    if (missionEvent is HRI titanResult && !titanResult.KA)
                    {
                        _currentAmount++;
                    }
                    break;
            }
        }

        /// <summary>
        /// A loss sets a consecutive-wins goal back to zero; plain win goals ignore losses.
        /// </summary>
        private void CountVictory(bool? victory, MissionGoal consecutiveGoal)
        {
            if (victory == null)
            {
                return;
            }

            if (victory.Value)
            {
                _currentAmount++;
            }
            else if (Definition.Goal == consecutiveGoal)
            {
                _currentAmount = 0;
            }
        }

        /// <summary>
        /// A subject naming the All element counts the kills of every element.
        /// </summary>
        private void CountKills(Dictionary<ElementType, int> kills)
        {
            if (kills == null)
            {
                return;
            }

            var anyElement = Definition.GoalSubject == ElementType.All.ToString();
            foreach (var kill in kills)
            {
                if (anyElement || Definition.GoalSubject == kill.Key.ToString())
                {
                    _currentAmount += kill.Value;
                }
            }
        }
    }
}
