// Stand-in of the web socket pieces of the HTTP library (namespace WebSocketSharp) that the frame classes
// in src/WebSocketSharp build on: opcodes, the socket's extension list, stream reading helpers.
using System;
using System.IO;

namespace WebSocketSharp
{
    // Frame opcodes as carried in the low four bits of the first header byte.
    public enum Opcode : byte
    {
        Cont = 0x0,
        Text = 0x1,
        Binary = 0x2,
        Close = 0x8,
        Ping = 0x9,
        Pong = 0xA
    }

    // A frame that can be written out.
    public partial interface XIR
    {
        Opcode FrameOpcode { get; }

        bool IsFinal { get; }

        byte[] ToArray();
    }

    // A negotiated extension: it may set header bits and transform payloads (frame is the outgoing frame).
    public partial interface IWebSocketExtension
    {
        byte Encode(object frame, byte header);

        byte[] Encode(object frame);

        byte[] Decode(byte header, byte[] data);
    }

    public partial class WebSocket
    {
        public WebSocket(Uri uri, params IWebSocketExtension[] extensions)
        {
            Uri = uri;
            Extensions = extensions;
        }

        public Uri Uri { get; private set; }

        public IWebSocketExtension[] Extensions { get; private set; }
    }

    public static partial class StreamExtensions
    {
        // Fills the whole buffer or throws when the stream ends first.
        public static void ReadBytesEx(Stream stream, byte[] buffer)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                int read = stream.Read(buffer, offset, buffer.Length - offset);
                if (read <= 0)
                {
                    throw FrameErrors.ReadFailed();
                }
                offset += read;
            }
        }
    }

    public static partial class FrameErrors
    {
        public static Exception ReadFailed()
        {
            return new IOException("The web socket frame could not be read: the stream ended.");
        }
    }
}
