/*
 * Runs a line handshake: Write sends the request plus a newline as ASCII and flushes, and Read
 * reads one reply line byte by byte, drops one trailing carriage return and throws
 * ErrorResponseException with the reply unless it is exactly "ok".
 */
using System.IO;

namespace A
{
	public sealed class DebugProtocolCheckBinding : IProtocolCheckBinding
	{
		private readonly string _request;
		
		public DebugProtocolCheckBinding( string request )
		{
			_request = request;
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write(System.Text.Encoding.ASCII.GetBytes(_request + '\n'));
			writer.Flush();
		}

		public void Read(BinaryReader reader)
		{
			var bytes = new byte[128];
			int index = 0;
			
			while (true)
			{
				int b = reader.BaseStream.ReadByte();
				if (b == -1) // EOF
				{
					return;
				}

				if (b == '\n') // Newline
				{
					break;
				}

				bytes[index++] = (byte) b;
				// Throws when the 128th byte is stored, so a reply line can be at most 127 bytes.
				if (index >= bytes.Length)
				{
					throw new FrameFormatInvalidException("Too long protocol handshake response");
				}
			}

			// 0xd = carriage return
			if (index > 0 && bytes[index - 1] == 0xd)
			{
				index--;
			}
			
			string response = System.Text.Encoding.ASCII.GetString(bytes, 0, index);
			if (response != "ok")
			{
				throw new ErrorResponseException(response);
			}
		}
	}
}
