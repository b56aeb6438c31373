/*
 * Integer enum of eight members with values zero through seven.
 */
namespace A
{
	public enum OHV
	{
		I = 0,
		Z = 1,
		BV = 2,
		VV = 3,
		NV = 4,
		FV = 5,
		AV = 6,
		YV = 7
	}
}
