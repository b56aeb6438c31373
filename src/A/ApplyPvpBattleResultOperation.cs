/*
 * A pending operation that carries a trophy count and an optional PvP battle result. When Z runs,
 * it passes the trophy difference to the state and, if a result came along, also hands that result
 * on.
 */
using GameLogic;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    public sealed class ApplyPvpBattleResultOperation : PendingOperation
    {
        [Json] public int Trophies;
        /// <summary>
        /// Marked optional, so the field can be null, which is why Z checks it before passing it
        /// on.
        /// </summary>
        [Json(Optional = true)] public PvpBattleResult Result;

        [UsedImplicitly]
        public ApplyPvpBattleResultOperation()
        {
        }

        [PUF]
        public ApplyPvpBattleResultOperation(string id, int trophies, PvpBattleResult result) : base(id)
        {
            Trophies = trophies;
            Result = result;
        }

        public override PendingOperationType OperationType => PendingOperationType.ApplyPvpBattleResult;

        /// <summary>
        /// The player's trophies become the count the server sent; only a present result is
        /// recorded.
        /// </summary>
        public override void Z(HNF a)
        {
            // With Trophies 120 and a.Trophies 100, II receives 20; with Trophies 90 it receives
            // -10.
            a.II(Trophies - a.Trophies);
            if (Result != null)
            {
                a.XF.PA(Result);
            }
        }
    }
}
