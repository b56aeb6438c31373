using GameLogic;

namespace A
{
    /// <summary>
    /// Raised when a battle is over: the battle (CA) and its outcome (RA).
    /// </summary>
    public sealed class ZZF : GNF
    {
        public readonly BattleState CA;
        public readonly VZF RA;

        public ZZF(BattleState battle, VZF result)
        {
            CA = battle;
            RA = result;
        }

        public override GameProgressEventType VA => GameProgressEventType.BattleFinished;
    }
}
