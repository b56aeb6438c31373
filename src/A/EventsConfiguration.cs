using System.Collections.Generic;
using GameLogic;
using JetBrains.Annotations;
using GameLogicSupport.Json;

namespace A
{
    public sealed class FNF
    {
        [Json]
        public List<INF> Definitions;

        [CanBeNull]
        public INF I(long currentTimeSec)
        {
            foreach (var definition in Definitions)
            {
                if (definition.Event == EventType.Summon && currentTimeSec >= definition.StartTime &&
                    currentTimeSec < definition.EndTime)
                {
                    return definition;
                }
            }
            return null;
        }

        [CanBeNull]
        public INF Z(long currentTimeSec)
        {
            foreach (var definition in Definitions)
            {
                if (definition.Event == EventType.MonthlyHero && currentTimeSec >= definition.StartTime &&
                    currentTimeSec < definition.EndTime)
                {
                    return definition;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when no definition has the id.
        /// </summary>
        public INF KA(EventId id)
        {
            foreach (var definition in Definitions)
            {
                if (definition.Id == id)
                {
                    return definition;
                }
            }

            return null;
        }

        public void AA()
        {
            XUF.GA(FA(Definitions), "EventsConfiguration.cs:43");
        }

        private bool FA(List<INF> definitions)
        {
            for (int i = 0; i < definitions.Count; i++)
            {
                for (int j = i; j < definitions.Count; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }

                    var first = definitions[i];
                    var second = definitions[j];

                    if (first.Event != second.Event)
                    {
                        continue;
                    }

                    if ((second.StartTime >= first.StartTime && second.StartTime <= first.EndTime) ||
                        (first.StartTime >= second.StartTime && first.StartTime <= second.EndTime))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }

    public sealed class INF
    {
        [Json]
        public EventId Id;

        [Json]
        public EventType Event;

        [Json]
        public long StartTime;

        [Json]
        public long EndTime;

        [Json]
        public int FeaturedSummonWeightPerMil;

        [Json]
        public int BonusSummonChancePerMil;
    }
}
