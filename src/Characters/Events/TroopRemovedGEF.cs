/*
 * Event object carrying a TroopState; VA always identifies it as
 * GameProgressEventType.TroopRemoved.
 */
namespace A
{
    using GameLogic;

    public sealed class TroopRemovedGEF : GNF
    {
        public readonly TroopState Troop;

        public TroopRemovedGEF(TroopState troop)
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
