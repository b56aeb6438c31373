/*
 * Serializes a masked frame from a slice of a byte array, given as a start position and a length.
 * The opcode comes from an overridable property, so subclasses only choose the frame type; the
 * base type sends Binary.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace WebSocketSharp
{
  /// <summary>
  /// Represents a masked WebSocket frame built from a slice of a byte buffer.
  /// </summary>
  public class ZIR : XIR
  {
    protected byte[]     Data   { get; set; }
    protected ulong      Pos    { get; set; }
    protected ulong      Length { get; set; }

    public ZIR(byte[] data, ulong pos, ulong length, bool final)
    {
      Data    = data;
      Pos     = pos;
      Length  = length;
      IsFinal = final;
    }

    private readonly static byte[] _emptyBytes = new byte[0];

    public virtual Opcode FrameOpcode     { get { return Opcode.Binary;  } }

    public bool IsFinal     { get; protected set; }

    public virtual byte[] ToArray()
    {
      if (Data == null)
        Data = _emptyBytes;

      using (var memory = new MemoryStream((int)Length + 1+8))
      {
        var header = IsFinal ? 0x80 : 0x0;
        memory.WriteByte((byte)((byte)header | (byte)FrameOpcode));

        // Lengths below 126 use one byte, lengths below 65535 use the 2-byte form, and others use
        // the 8-byte form. The 0x80 bit marks the payload as masked.
        if (Length < 126)
        {
          memory.WriteByte((byte)(0x80 | (byte)Length));
        }
        else if (Length < 65535)
        {
          memory.WriteByte((byte)(0x80 | 126));
          
          byte[] extlen = BitConverter.GetBytes((ushort)Length);
          if (BitConverter.IsLittleEndian)
            Array.Reverse(extlen, 0, 0x2);
          
          memory.Write(extlen, 0, 0x2);
        }
        else
        {
          memory.WriteByte((byte)(0x80 | 127));
          
          byte[] extlen = BitConverter.GetBytes(Length);
          if (BitConverter.IsLittleEndian)
            Array.Reverse(extlen, 0, 0x8);
          
          memory.Write(extlen, 0, 0x8);
        }

        // A new four-byte mask is drawn from the cryptographic generator on each call.
        byte[] mask = new byte[4];
        using (var rng = RandomNumberGenerator.Create())
          rng.GetBytes(mask);
        memory.Write(mask, 0, 0x4);

        // Only bytes Pos through Pos+Length-1 are sent, and the mask index is taken relative to
        // Pos, so masking restarts at the start of the slice.
        for (var i = Pos; i < Pos+Length; ++i)
          memory.WriteByte((byte)(Data[i] ^ mask[(i-Pos) % 0x4]));

        return memory.ToArray();
      }
    }

  }
}
