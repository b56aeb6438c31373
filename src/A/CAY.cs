namespace A {

	/// <summary>
	/// Delegate for callback used to provide notification when the connection has been lost.
	/// </summary>
	/// <param name="connection">The connection object</param>
	/// <param name="req">The request that has been used to make the connection</param>
	/// <param name="type">Way of the disconnection</param>
	public delegate void CAY(VSO connection, UO req, LSO type);
}
