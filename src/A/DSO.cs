/*
 * Three-member enum with implicit values 0, 1 and 2.
 */
namespace A {
	public enum DSO {
		Z,
		I,
		CO
	}
}
