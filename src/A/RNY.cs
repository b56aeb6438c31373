/*
 * Delegate taking a request and its response, the same shape as ANY and QNY.
 */
namespace A
{
	public delegate void RNY( UO req, QO resp );
}
