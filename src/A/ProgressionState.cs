/*
 * Tracks a player's 1-based XP level, progress toward the next level and extra hero roster slots,
 * reading level settings through the HNF state stored by Initialize. Initialize must therefore run
 * before any derived property or AddXp. Only AddXp raises the level, and for each level gained it
 * makes reward and notification calls on that state.
 */
using GameLogicSupport.Json;

namespace A
{
    public sealed class ProgressionState : KEI
    {
        private HNF _state;

        [Json] public int XpLevel { get; private set; }
        [Json] public int XpProgress { get; private set; }
        [Json] public int HeroRosterCapExpansion { get; private set; }

        public int XpLevelCount => _state.Config.Progression.XpLevels.Count;

        /// <summary>
        /// At the last configured level there is no next entry, so int.MaxValue is returned instead
        /// of indexing past the end of the list.
        /// </summary>
        public int RequiredXp => XpLevel >= XpLevelCount ? int.MaxValue : NextLevel.RequiredXp;

        public int HeroRosterCap => CurrentLevel.HeroRosterCap + HeroRosterCapExpansion;

        public int MaximumTeamCost => CurrentLevel.MaximumTeamCost;

        public XpLevelConfig CurrentLevel => _state.Config.Progression.XpLevels[XpLevel - 1];

        private XpLevelConfig NextLevel => _state.Config.Progression.XpLevels[XpLevel];

        int KEI.FA => XpLevelCount;

        int KEI.IA => RequiredXp;

        int KEI.JA => HeroRosterCap;

        XpLevelConfig KEI.EA => CurrentLevel;

        int KEI.CA => MaximumTeamCost;

        public void Initialize(HNF state, bool isNew)
        {
            _state = state;

            // New players start at level 1; a loaded state keeps its deserialized level and
            // progress.
            if (isNew)
            {
                XpLevel = 1;
            }
        }

        public void AddXp(int amount)
        {
            XpProgress += amount;

            // One large grant can cross several levels. With next thresholds of 100 and then 150,
            // a progress of 300 becomes 200 at level 2, then 50 at level 3, and stops there. At
            // the top level the loop is skipped and progress keeps growing.
            while (XpLevel < XpLevelCount)
            {
                var next = NextLevel;

                if (XpProgress < next.RequiredXp) break;

                XpProgress -= next.RequiredXp;
                _state.PF(next.GemReward);

                foreach (var reward in next.ItemsReward)
                {
                    _state.JI(reward.ItemId, reward.Amount);
                }

                // Captured before the increment so the event receives the old level's config
                // alongside the new one; the calls after the increment see CurrentLevel already
                // pointing at the new level.
                var previous = CurrentLevel;
                ++XpLevel;
                _state.MF(_state.CF.FA);
                _state.KI(_state.RF.FA);
                _state.AI(_state.HF.FA);

                _state.XI(new AEI(XpLevel, previous, next));
            }
        }

        public void YA(int amount)
        {
            HeroRosterCapExpansion += amount;
        }
    }
}
