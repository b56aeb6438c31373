/*
 * Delegate returning bool for each data fragment, given the downloaded count and total length.
 */
namespace A {
	public delegate bool LRY( UO originalRequest, byte[] dataFragment, int downloaded, long downloadLength );
}
