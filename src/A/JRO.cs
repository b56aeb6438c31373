/*
 * Byte-backed enum valued 0x0 to 0x2 and 0x8 to 0xA, with no members for 0x3 to 0x7.
 */
namespace A {
	public enum JRO: byte {
		Z = 0x0,
		I = 0x1,
		CO = 0x2,
		OO = 0x8,
		YO = 0x9,
		ZO = 0xA
	}
}
