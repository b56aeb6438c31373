/*
 * Builds Close frames. The parameterless form has no payload; the other sends a big-endian status
 * code followed by the UTF-8 reason, with its length set to those two parts.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using WebSocketSharp;

namespace WebSocketSharp
{
  /// <summary>
  /// Represents a WebSocket Close frame with an optional status code and reason.
  /// </summary>
  public sealed class LIR : ZIR
  {
    /// <summary>
    /// A null payload with length zero; ZIR.ToArray replaces the null with an empty array.
    /// </summary>
    public LIR() : base(null, 0, 0, true) { }

    public LIR(ushort closeStatusCode, string reason)
      : base(_buildCloseData(closeStatusCode, reason), 0, (ulong)(2 + Encoding.UTF8.GetByteCount(reason)), true)
    {
    }

    public override Opcode FrameOpcode {
        get { return Opcode.Close; }
    }

    private static byte[] _buildCloseData(ushort closeStatusCode, string reason)
    {
      var length = Encoding.UTF8.GetByteCount(reason);
      using (var stream = new MemoryStream(2+length))
      {
        // Close status code
        var statusCode = BitConverter.GetBytes(closeStatusCode);
        // The status code goes out big-endian, so 1000 becomes bytes 0x03 0xE8 rather than 0xE8
        // 0x03.
        if (BitConverter.IsLittleEndian)
          Array.Reverse(statusCode, 0, statusCode.Length);

        stream.Write(statusCode, 0x0, (int)statusCode.Length);

        // Reason
        statusCode = Encoding.UTF8.GetBytes(reason);
        stream.Write(statusCode, 0x0, (int)statusCode.Length);

        return stream.ToArray();
      }
    }
  }
}
