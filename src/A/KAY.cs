using System;

namespace A {
	/// <summary>
	/// Delegate for OnError event of <see cref="GRO"/>.
	/// </summary>
	/// <param name="webSocket">WebSocket instance.</param>
	/// <param name="ex">Thrown exception.</param>
	public delegate void KAY(GRO webSocket, Exception ex);
}
