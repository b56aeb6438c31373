/*
 * Integer enum whose eight values run from -1 to 6 in steps of one.
 */
namespace A
{
	public enum HQV
	{
		I = -1,
		Z = 0,
		BV = 1,
		VV = 2,
		NV = 3,
		FV = 4,
		AV = 5,
		YV = 6
	}
}
