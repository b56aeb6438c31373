using GameLogic;

namespace A
{
    /// <summary>
    /// A building changed. IA is its slot; JA is set when the building itself was replaced or moved,
    /// so views rebuild it rather than refresh it.
    /// </summary>
    public sealed class JZF : GNF
    {
        public readonly string IA;
        public readonly bool JA;

        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.BuildingUpdated; }
        }

        public JZF(string slot, bool replaced = false)
        {
            IA = slot;
            JA = replaced;
        }
    }
}
