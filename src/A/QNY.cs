/*
 * Delegate called with a UO request and its QO response, shaped like ANY.
 */
namespace A
{
	public delegate void QNY( UO originalRequest, QO response );
}
