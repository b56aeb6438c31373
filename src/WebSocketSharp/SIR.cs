/*
 * Builds a final Text frame carrying the UTF-8 bytes of the given string.
 */
using System.Text;
using WebSocketSharp;

namespace WebSocketSharp
{
  public sealed class SIR : ZIR
  {
    public SIR(string data)
      : base(Encoding.UTF8.GetBytes(data), 0, (ulong)Encoding.UTF8.GetByteCount(data), true)
    {
    }

    public override Opcode FrameOpcode { get { return Opcode.Text; } }
  }
}
