/*
 * Delegate called with a UO request and its QO response.
 */
namespace A
{
	public delegate void ANY( UO originalRequest, QO response );
}
