/*
 * Delegate that returns a bool, given an original request, its response and a redirect Uri.
 */
namespace A
{
    public delegate bool SAN(ZV originalRequest, CV response, System.Uri redirectUri);
}
