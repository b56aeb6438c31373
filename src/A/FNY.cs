namespace A {
	/// <summary>
	/// Callback method for the "ServerSentEvents" transport. Parameter is the <see cref="YSO"/> object for the connection
	/// </summary>
	/// <param name="eventSource">Reference to the <see cref="YSO"/> object for the connection</param>
	/// <returns>False, when the connection must not be not reconnect</returns>
	public delegate bool FNY( YSO eventSource );		
}
