namespace A
{
	// Data object for the bindings between the character and the visibility content behaviours.
	public sealed class CharacterData
	{
		// The character hard info, on which to build upon.
		public CharacterOffer Offer;

		// The character soft data.
		public MGV Character;

		// Maximum stars taken from the evolution catalog.
		public int MaxStars;

		// The evolution catalog with the duplicates and costs.
		public AXV Evolutions;

		// The CharactersModel manager.
		public KCV CharactersModel;
	}
}
