/*
 * Parses one incoming WebSocket frame from a stream into its flags, payload length, mask and
 * unmasked payload. ReadStream must run first, because Merge and Unextend work on the Header,
 * Length and Data it fills in. Merge joins earlier fragments with this frame, and Unextend passes
 * the payload through a WebSocket's extensions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WebSocketSharp;

namespace WebSocketSharp
{
  /// <summary>
  /// Represents a WebSocket frame read from a stream,
  /// with a ulong payload length.
  /// </summary>
  public sealed class BIR
  {
    public byte   Header       { get; private set; }
    public bool   IsFinal      { get; private set; }
    public Opcode Type         { get; private set; }
    public bool   HasMask      { get; private set; }
    public ulong  Length       { get; private set; }
    public byte[] Mask         { get; private set; }
    public byte[] Data         { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="BIR"/> class.
    /// </summary>
    public BIR()
    {
    }

    /// <summary>
    /// Reads a <see cref="BIR"/> data from the specified <see cref="Stream"/>.
    /// </summary>
    internal void ReadStream(Stream stream)
    {
      Header = ReadByte(stream);

      // The top bit of the first byte is the FIN flag and the low four bits are the opcode, so
      // 0x81 reads as final with opcode 1.
      IsFinal = (Header & 0x80) == 0x80;
      Type = (WebSocketSharp.Opcode)(Header & 0x0f);

      var _2nd    = ReadByte(stream);
      HasMask     = ((_2nd & 0x80) == 0x80);
      // The low seven bits are either the length itself or a marker: 126 means a 2-byte length
      // follows, and 127 means an 8-byte one.
      Length = (ulong)(_2nd & 0x7f);

      if (Length == 126)
      {
        var llen = new byte[0x2];
        StreamExtensions.ReadBytesEx(stream, llen);

        // Extended lengths arrive big-endian, so they are reversed before BitConverter reads them
        // on little-endian hosts; bytes 0x01 0x00 give 256.
        if (BitConverter.IsLittleEndian)
          Array.Reverse(llen, 0, 0x2);

        Length = BitConverter.ToUInt16(llen, 0);
      }
      else if (Length == 127)
      {
        var llen = new byte[0x8];
        StreamExtensions.ReadBytesEx(stream, llen);

        if (BitConverter.IsLittleEndian)
          Array.Reverse(llen, 0, 0x8);

        Length = BitConverter.ToUInt64(llen, 0);
      }

      if (HasMask)
      {
          Mask = new byte[0x4];
          if (stream.Read(Mask, 0, 0x4) < Mask.Length)
              throw FrameErrors.ReadFailed();
      }

      // The payload is held in one int-indexed array, so lengths above int.MaxValue are rejected.
      if (Length > (ulong)int.MaxValue)
        throw FrameErrors.ReadFailed();

      if (Length == 0)
      {
        Data = new byte[0];
        return;
      }

      int total = (int)Length;
      // The buffer starts at no more than 4096 bytes and doubles when full, capped at the total.
      // For 10000 bytes it grows 4096, 8192, 10000, so it ends exactly Length long.
      var buffer = new byte[Math.Min(total, 4096)];
      int offset = 0, readLen = 0;

      do
      {
        if (offset == buffer.Length)
          Array.Resize(ref buffer, (int)Math.Min((long)total, (long)buffer.Length * 2));

        // Read may return fewer bytes than asked; a count of zero means the stream ended before
        // the payload did.
        readLen = stream.Read(buffer, offset, buffer.Length-offset);
        if (readLen <= 0)
          throw FrameErrors.ReadFailed();

        offset += readLen;
      } while (offset < total);

      Data = buffer;

        // Each byte is XORed with the mask byte at its index modulo 4, which restores the sent
        // payload.
        if (HasMask)
            for (int i = 0; i < Data.Length; ++i)
                Data[i] = (byte)(Data[i] ^ Mask[i % 4]);

    }

    byte ReadByte(Stream stream)
    {
        int b = stream.ReadByte();
        if (b < 0)
            throw FrameErrors.ReadFailed();

        return (byte)b;
    }

    /// <summary>
    /// Merges the specified sequence of frames.
    /// </summary>
    public void Merge(List<BIR> frames_list)
    {
        // The caller's list is changed in place: this frame is appended last, so its payload ends
        // the merged data, while type and header come from the first frame.
        frames_list.Add(this);

        ulong size = 0;
        for (int i = 0; i < frames_list.Count; i++)
            size += frames_list[i].Length;

        byte[] buff = new byte[size];
        ulong offset = 0;

        for (int i = 0; i < frames_list.Count; i++)
        {
            Array.Copy(frames_list[i].Data, 0, buff, (long)offset, (long)frames_list[i].Length);
            offset += frames_list[i].Length;
        }

        Type = frames_list[0].Type;
        Header = frames_list[0].Header;
        Length = size;
        Data = buff;
    }

    /// <summary>
    /// Decodes the specified extensions of this instance.
    /// </summary>
    public void Unextend(WebSocket processor)
    {
        // Extensions run in array order, each decoding the output of the one before, and null
        // entries are skipped.
        if (processor.Extensions != null)
            for (int i = 0; i < processor.Extensions.Length; ++i)
            {
                var ext = processor.Extensions[i];
                if (ext != null)
                    Data = ext.Decode(Header, Data);
            }
    }
  }
}
