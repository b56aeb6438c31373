using GameLogic;

namespace A
{
    /// <summary>
    /// A troop left the player's collection.
    /// </summary>
    public sealed class FKI : GNF
    {
        public readonly ZMF Definition;

        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.TroopRemoved; }
        }

        public FKI(ZMF definition)
        {
            Definition = definition;
        }
    }
}
