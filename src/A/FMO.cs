/*
 * Renamable enum with two members, Z = 0 and I = 1.
 */
namespace A {
	[Renamable]
	public enum FMO {
		Z, I
	}
}
