/*
 * Byte-backed enum with three members valued 0, 1 and 2.
 */
namespace A {
	public enum ASO: byte {
		Z = 0,
		I = 1,
		CO = 2
	}
}
