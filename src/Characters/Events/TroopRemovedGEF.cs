namespace A
{
    using GameLogic;

    /// <summary>
    /// Game progress event raised when a troop leaves the player's inventory. It carries the
    /// removed state.
    /// </summary>
    public sealed class FKI : GNF
    {
        public readonly ZMF Troop;

        public FKI(ZMF troop)
        {
            this.Troop = troop;
        }

        public override GameProgressEventType VA
        {
            get
            {
                return GameProgressEventType.TroopRemoved;
            }
        }
    }
}
