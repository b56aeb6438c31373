/*
 * Holds an outgoing frame. The constructor copies the payload slice and runs the WebSocket's
 * extensions over it. Fragment can then split the payload into a shortened first frame plus
 * continuation frames, and ToArray serializes each of them with a fresh random mask. Fragment has
 * to run before ToArray on the first frame, since it trims Data and clears the FIN bit.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using WebSocketSharp;

namespace WebSocketSharp
{
  /// <summary>
  /// Represents an outgoing WebSocket frame
  /// </summary>
  public sealed partial class PIR
  {
    public static readonly byte[] EmptyBytes = new byte[0];

    public Opcode Type       { get; private set; }
    public bool   IsFinal    { get; private set; }
    public byte   Header     { get; private set; }
    public byte[] Data       { get; private set; }
    public bool   UseExtensions    { get; private set; }

    public PIR(WebSocket net, Opcode opcode, byte[] data)
      : this(net, opcode, data, 0, data == null ? 0UL : (ulong)data.Length, true, true)
    {
    }

    public PIR(WebSocket net, Opcode opcode, byte[] data, ulong pos, ulong length, bool final, bool useExtensions)
    {
      Type       = opcode;
      IsFinal    = final;
      UseExtensions    = useExtensions;
      if (data != null)
      {
        Data = new byte[length];
        Array.Copy(data, (long)pos, Data, 0, (long)length);
      }
      else
        data = EmptyBytes;

      var header = IsFinal ? 0x80 : 0x0;
      Header = (byte)((byte)header | (byte)opcode);

      // Each non-null extension first ORs its bits into the header and then replaces Data with its
      // encoding of this frame, so later extensions see the earlier output.
      if (UseExtensions && net != null && net.Extensions != null)
      {
        for (int i = 0; i < net.Extensions.Length; ++i)
        {
          var ext = net.Extensions[i];
          if (ext != null)
          {
            Header |= (ext.Encode(this, Header));
            Data = ext.Encode(this);
          }
        }
      }
    }

    public byte[] ToArray()
    {
      if (Data == null)
        Data = EmptyBytes;

      using (var memory = new MemoryStream(Data.Length + 0x9))
      {
        // Header
        memory.WriteByte((byte)Header);

        // Length
        if (Data.Length < 126)
          memory.WriteByte((byte)(0x80 | (byte)Data.Length));
        else if (Data.Length < UInt16.MaxValue)
        {
          // Lengths from 126 through 65534 take the 2-byte form; the 0x80 bit in this byte marks
          // the payload as masked.
          memory.WriteByte((byte)(0x80 | 126));

          byte[] ext = BitConverter.GetBytes((ushort)Data.Length);
          if (BitConverter.IsLittleEndian)
            Array.Reverse(ext, 0, 2);

          memory.Write(ext, 0, 2);
        }
        else
        {
          memory.WriteByte((byte)(0x80 | 127));

          byte[] ext = BitConverter.GetBytes((ulong)Data.Length);
          if (BitConverter.IsLittleEndian)
            Array.Reverse(ext, 0, 8);

          memory.Write(ext, 0, 8);
        }

        // Mask/Data
        byte[] mask = new byte[4];
        using (var rng = RandomNumberGenerator.Create())
          rng.GetBytes(mask);
        memory.Write(mask, 0, 4);

        for (int i = 0; i < Data.Length; ++i)
          memory.WriteByte((byte)(Data[i] ^ mask[i % 4]));

        return memory.ToArray();
      }
    }


    public PIR[] Fragment(ushort fSz)
    {
      // Returns null when there is nothing to split: no data, an opcode other than Text or Binary,
      // or a payload that already fits in fSz.
      if (Data == null)
        return null;

      if (Type != Opcode.Binary && Type != Opcode.Text)
        return null;

      if (Data.Length <= fSz)
        return null;

      IsFinal = false;

      Header &= 0x7F; // No final any more

      // Counts the continuation frames as the ceiling of length over fSz, minus the first frame.
      // For example, 10 bytes with fSz 4 gives 3 frames, so 2 continuations carry 4 and 2 bytes.
      var N_frames = (Data.Length / fSz + (Data.Length % fSz > 0 ? 1 : 0)) - 0x01;

      var exFrames = new PIR[N_frames];

      ulong offset = fSz;

      while (offset < (ulong)Data.Length)
      {
        var len = Math.Min(fSz, (ulong)Data.Length - offset);
        var last = (offset + len) >= (ulong)Data.Length;

        // Slots fill from index 0 as N_frames counts down. Only the frame reaching the end of Data
        // is final, and it is built without extensions.
        exFrames[exFrames.Length - N_frames] =
            new PIR(null, Opcode.Cont, 
                Data, offset, len, last, false);

        N_frames--;
        offset += len;
      }

      // The first frame keeps only the first fSz bytes, once the continuations have copied the
      // rest.
      byte[] ndata = new byte[fSz];
      Array.Copy(Data, 0, ndata, 0, fSz);

      Data = ndata;

      return exFrames;
    }
  }
}
