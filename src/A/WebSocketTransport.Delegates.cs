/*
 * Five callback shapes, each receiving an EOV socket plus an exception, close code and message,
 * text, frame, or nothing.
 */
using System;

namespace A
{
	public delegate void KIN(EOV webSocket, System.Exception ex);
	public delegate void MIN(EOV webSocket, ushort code, string message);
	public delegate void DIN(EOV webSocket, string message);
	public delegate void GIN(EOV webSocket, LOV frame);
	public delegate void LIN(EOV webSocket);
}
