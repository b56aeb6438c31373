/*
 * A battle action that records which hero uses its special and the target's side and index;
 * ToString gives a line such as "Hero 2 special on enemy 0".
 */
using GameLogic.Battle;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Casts the special of hero HeroIndex on the target at TargetIndex.
    /// </summary>
    public sealed class PBF : BattleActionState
    {
        [Json] public int HeroIndex;
        [Json] public int TargetIndex;
        [Json] public bool TargetIsEnemy;

        /// <summary>
        /// Leaves the fields at 0 and false, so an unfilled instance reads as hero 0 targeting hero
        /// 0.
        /// </summary>
        public PBF()
        {
        }

        public PBF(int heroIndex, int targetIndex, bool targetIsEnemy)
        {
            HeroIndex = heroIndex;
            TargetIndex = targetIndex;
            TargetIsEnemy = targetIsEnemy;
        }

        public override BattleActionType ActionType => BattleActionType.UseHeroSpecial;

        public override string ToString()
        {
            return "Hero " + HeroIndex + " special on " + (TargetIsEnemy ? "enemy " : "hero ") + TargetIndex;
        }
    }
}
