/*
 * Enum of seven members with implicit values starting at zero.
 */
namespace A
{
	public enum QHV
	{
		I,
		Z,
		BV,
		VV,
		NV,
		FV,
		AV
	}
}
