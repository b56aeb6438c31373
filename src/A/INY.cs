namespace A {
	/// <summary>
	/// Delegate for callback used to provide notification for connection state changes.
	/// </summary>
	/// <param name="connection">The connection object</param>
	/// <param name="oldState">The old connection state</param>
	/// <param name="newState">The new connection state</param>
	public delegate void INY(VSO connection, SSO oldState, SSO newState);
}
