/*
 * NIN reports an EHV connection moving between QHV values; NOV is a five-member enum used as FOV's
 * State.
 */
namespace A
{
	public delegate void NIN(EHV connection, QHV oldState, QHV newState);
	public enum NOV
	{
		I,
		Z,
		BV,
		VV,
		NV
	}
}
