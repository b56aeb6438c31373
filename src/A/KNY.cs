namespace A {
	/// <summary>
	/// Callback definition for the ConnectFailed event.
	/// </summary>
	/// <param name="eventSource">Reference to the <see cref="YSO"/> object for the connection</param>
	public delegate void KNY( YSO eventSource );
}
