/*
 * Delegate receiving a request plus uploaded and total upload lengths as longs.
 */
namespace A {
	public delegate void OAN( UO originalRequest, long uploaded, long uploadLength );
}
