using WebSocketSharp;

namespace WebSocketSharp
{
  /// <summary>
  /// Represents a WebSocket Pong.
  /// </summary>
  public sealed class KIR : ZIR
  {
    /// <summary>
    /// The Pong echoes the received frame's Data and Length unchanged and is always final.
    /// </summary>
    public KIR(BIR frame) : base(frame.Data, 0, frame.Length, true) { }

    public override Opcode FrameOpcode { get { return Opcode.Pong; } }
  }
}
