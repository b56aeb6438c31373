using GameLogic;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Trophies is always set; Result is optional, and older payloads without it still apply
    /// without adding history.
    /// </summary>
    public sealed class QEI : ZNF
    {
        [Json] public int Trophies;
        [Json(Optional = true)] public DEI Result;

        [UsedImplicitly]
        public QEI()
        {
        }

        [PUF]
        public QEI(string id, int trophies, DEI result) : base(id)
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
            a.II(Trophies - a.Trophies);
            if (Result != null)
            {
                a.XF.PA(Result);
            }
        }
    }
}
