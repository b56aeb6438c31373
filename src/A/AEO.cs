/*
 * Renamable enum with four members, Z through OO, valued 0 to 3.
 */
namespace A {
	[Renamable]
	public enum AEO {
		Z,
		I,
		CO,
		OO
	}
}
