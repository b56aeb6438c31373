using WebSocketSharp;

namespace WebSocketSharp
{
  /// <summary>
  /// Represents a WebSocket continuation frame over a slice of a byte buffer
  /// </summary>
  public sealed class HIR : ZIR
  {
    /// <summary>
    /// Sends the whole buffer without copying it.
    /// </summary>
    public HIR(byte[] data, bool final)
      : base(data, 0, (ulong)data.Length, final)
    {
    }

    /// <summary>
    /// Sends count bytes from pos. The caller sets final for the last piece of a message.
    /// </summary>
    public HIR(byte[] data, ulong pos, ulong count, bool final)
      : base(data, pos, count, final)
    {
    }

    public override Opcode FrameOpcode { get { return Opcode.Cont; } }
  }
}
