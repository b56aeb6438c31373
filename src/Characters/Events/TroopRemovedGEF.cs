namespace Characters.Events
{
    using Characters.Troops;
    using GameLogic;

    /// <summary>
    /// Game progress event raised when a troop leaves the player's inventory. It carries the
    /// removed state.
    /// </summary>
    public sealed class TroopRemovedGEF : GameEvent
    {
        public readonly TroopState Troop;

        public TroopRemovedGEF(TroopState troop)
        {
            this.Troop = troop;
        }

        public override GameProgressEventType Type
        {
            get
            {
                return GameProgressEventType.TroopRemoved;
            }
        }
    }
}
