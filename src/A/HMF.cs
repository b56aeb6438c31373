namespace A
{
    /// <summary>
    /// An enemy to field: its id and levels.
    /// </summary>
    public sealed class HMF : KMF
    {
        public static HMF AA(HeroDefinition hero)
        {
            return new HMF
            {
                Id = hero.Id,
                Level = hero.Level,
                AscensionLevel = hero.AscensionLevel,
                SpecialLevel = hero.SpecialLevel
            };
        }
    }
}
