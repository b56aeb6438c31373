namespace A {
	/// <summary>
	/// Delegate for callback used to provide notification when the <see cref="VSO"/> is connected to the server.
	/// </summary>
	/// <param name="connection">The connection object</param>
	public delegate void BNY(VSO connection);			
}
