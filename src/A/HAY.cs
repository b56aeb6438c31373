namespace A {
	/// <summary>
	/// Delegate for OnFragment event of <see cref="GRO"/>.
	/// </summary>
	/// <param name="webSocket">WebSocket instance.</param>
	/// <param name="data">Binary value of received fragment.</param>
	public delegate void HAY(GRO webSocket, byte[] data);
}
