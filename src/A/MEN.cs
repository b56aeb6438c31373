/*
 * Delegate returning bool, given a request, its response and a redirect Uri.
 */
namespace A {
	public delegate bool MEY( UO originalRequest, QO response, System.Uri redirectUri );
}
