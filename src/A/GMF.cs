using GameLogic;

namespace A
{
    /// <summary>
    /// A hero joined the player's collection. SourceId names the recipe or offer it came from, when
    /// there is one.
    /// </summary>
    public sealed class GMF : GNF
    {
        public readonly HeroDefinition HA;
        public readonly bool Highlight;
        public string SourceId;

        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.HeroAdded; }
        }

        public GMF(HeroDefinition definition, bool highlight = false)
        {
            HA = definition;
            Highlight = highlight;
        }

        public static GMF BA(HeroDefinition definition, string sourceId)
        {
            return new GMF(definition) { SourceId = sourceId };
        }
    }
}
