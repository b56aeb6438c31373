/*
 * A serialized record of one PvP battle, with trophy, food and iron deltas and flags for defense
 * and revenge. Its short-named properties derive simple answers from those fields, and PvpState.JA
 * uses AA and Revenged to pick an attacker's battle.
 */
using GameLogicSupport.Json;

namespace A
{
    public sealed class PvpBattleResult
    {
        [Json] public long ServerTime;

        [Json] private ClientPlayerData _attacker;
        [Json] public int TrophyDelta;
        [Json] public int FoodDelta;
        [Json] public int IronDelta;
        [Json] public bool Revenged;
        [Json] public bool IsDefense;
        [Json(Optional = true)] private bool _opponentRevenge;

        public ClientPlayerData I
        {
            get { return _attacker; }
            set { _attacker = value; }
        }

        public bool Z => _opponentRevenge;

        public bool KA => TrophyDelta > 0;

        /// <summary>
        /// True only for a defense that gained no trophies and was not the opponent's revenge.
        /// IsDefense with TrophyDelta -10 gives true, and TrophyDelta 5 gives false.
        /// </summary>
        public bool AA => IsDefense && !KA && !Z;

        [JetBrains.Annotations.UsedImplicitlyAttribute]
        public PvpBattleResult()
        {
        }

        public PvpBattleResult(long serverTime, ClientPlayerData attacker, int trophyDelta, int foodDelta, int ironDelta, bool isDefense, bool opponentRevenge)
        {
            ServerTime = serverTime;
            I = attacker;
            TrophyDelta = trophyDelta;
            FoodDelta = foodDelta;
            IronDelta = ironDelta;
            IsDefense = isDefense;
            // A new result always starts unrevenged; only the public field can change that later.
            Revenged = false;
            _opponentRevenge = opponentRevenge;
        }
    }
}
