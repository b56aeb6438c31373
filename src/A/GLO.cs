/*
 * Eight-member enum used by HLO.ZV: Z is -1, the rest 0 to 6.
 */
namespace A {
	public enum GLO {
		Z = -1,
		I = 0,
		CO = 1,
		OO = 2,
		YO = 3,
		ZO = 4,
		PO = 5,
		NO = 6
	}
}
