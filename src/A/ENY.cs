namespace A {
	/// <summary>
	/// Delegate for callback used to provide notification
	/// when an error occurs receiving events from the server or during the initial request itself.
	/// </summary>
	/// <param name="connection">The connection object</param>
	/// <param name="error">A string describing the error that occurred</param>
	public delegate void ENY(VSO connection, string error);
}
