namespace A {
	/// <param name="webSocket">WebSocket instance.</param>
	public delegate void LAY(GRO webSocket);
}
