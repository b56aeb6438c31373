/*
 * Callbacks for a ZV request: one with a CV response, and two progress callbacks using long upload
 * or int download counts.
 */
namespace A {
	public delegate void HAN (ZV originalRequest, CV response);

	public delegate void OAN (ZV originalRequest, long uploaded, long uploadLength);
	public delegate void QAN (ZV originalRequest, int downloaded, int downloadLength);
}
