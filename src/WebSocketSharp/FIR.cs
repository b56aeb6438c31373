/*
 * Builds a final Ping frame whose payload is the UTF-8 encoding of the given string.
 */
using System.Text;
using WebSocketSharp;

namespace WebSocketSharp
{
  /// <summary>
  /// Represents a WebSocket Ping.
  /// </summary>
  public sealed class FIR : ZIR
  {
    public FIR(string data) : base(Encoding.UTF8.GetBytes(data), 0, (ulong)Encoding.UTF8.GetByteCount(data), true) { }

    public override Opcode FrameOpcode {
        get { return Opcode.Ping; }
    }
  }
}
