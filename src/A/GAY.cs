namespace A {
	/// <summary>
	/// Delegate for an event of <see cref="XLO"/>.
	/// </summary>
	/// <param name="socket">Socket instance.</param>
	/// <param name="packet">The unsplitted raw data received from the server.</param>
	/// <param name="args">Parsed and splitted data from the server. args[0] is a String event name, args[1] is the first argument, args[2] is the second argument, and so on.</param>
	public delegate void GAY(XLO socket, JLO packet, params object[] args);
}
