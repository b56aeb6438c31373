namespace A {
	/// <summary>
	/// Delegate to handle an upload progress event.
	/// </summary>
	/// <param name="originalRequest">The original request object.</param>
	/// <param name="uploaded">Total uploaded bytes.</param>
	/// <param name="uploadLength">Upload length.</param>
	public delegate void DNY(UO originalRequest, long uploaded, long uploadLength);
}
