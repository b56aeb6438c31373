/*
 * Delegate returning a long from a request, file name, range start and content length.
 */
namespace A {
	public delegate long QLN( UO originalRequest, string fileName, long rangeBegin, long contentLength );
}
