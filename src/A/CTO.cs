/*
 * Renamable enum of four members valued -1, 0, 1 and 2.
 */
namespace A {
	[Renamable]
	public enum CTO {
		Z = -1,
		I = 0,
		CO = 1,
		OO = 2
	}
}
