namespace A {
	/// <summary>
	/// Delegate for OnClosed event of <see cref="GRO"/>.
	/// </summary>
	/// <param name="webSocket">WebSocket instance.</param>
	/// <param name="reason">Reason of closing.</param>
	public delegate void JAY(GRO webSocket, string reason);
}
