using System;
namespace A {
	/// <summary>
	/// Delegate to handle a redirect received event.
	/// </summary>
	/// <param name="originalRequest">The original request object that caused redirect.</param>
	/// <param name="response">The response object of the original request.</param>
	/// <param name="redirectUri">The uri to redirect to.</param>
	/// <returns>Whether or not allows redirection.</returns>
	public delegate bool GNY(UO originalRequest, QO response, Uri redirectUri);
}
