/*
 * Carries two flags from the pre-race check: affordability and energy availability.
 */
namespace A
{
	public sealed class ACV
	{
		public bool I;
		public bool Z;
		public ACV(bool canAfford, bool hasEnergy)
		{
			this.I = canAfford;
			this.Z = hasEnergy;
		}
	}
}
