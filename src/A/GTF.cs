/*
 * Writes an NXF object into a caller's byte buffer in a compact tagged binary form and returns how
 * many bytes it took. An object is a run of length-prefixed UTF-8 keys, each followed by a
 * one-byte type tag and its payload, closed by a 255 byte. Arrays are tagged values closed the
 * same way, and nested arrays and objects recurse back through WriteValue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace A
{
	//	BSON = Binary JSON

	public sealed class GTF : CUF<NXF>
	{
		public int Z(byte[] buffer, int offset, NXF value)
		{
			// The stream covers the buffer from offset to its end and cannot grow, so a write past
			// the end raises NotSupportedException, which is turned below into a frame-size error.
			MemoryStream memoryStream = new MemoryStream(buffer, offset, buffer.Length - offset);
			int result;
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				try
				{
					// The top-level object gets no type tag, so a reader starts directly at its
					// first key byte.
					this.WriteObject(binaryWriter, value);
					// Position counts from offset, so it is the number of bytes written, not an
					// index into buffer.
					result = (int)memoryStream.Position;
				}
				catch (NotSupportedException ex)
				{
					throw new FrameFormatInvalidException("Data exceeds max frame size (" + (buffer.Length - offset) + " bytes)", ex);
				}
			}
			return result;
		}

		private void WriteObject(BinaryWriter writer, NXF value)
		{
			foreach (KeyValuePair<string, NXF> pair in value)
			{
				byte[] keyBytes = this.Encode(pair.Key);
				int keyLength = keyBytes.Length;
				// Key lengths must fit in seven bits, which keeps them clear of the 255 end
				// marker.
				if (keyLength > 127)
				{
					throw new FrameFormatInvalidException("Too long key (" + keyLength + " bytes)");
				}
				writer.Write((byte)keyLength);
				writer.Write(keyBytes);
				this.WriteValue(writer, pair.Value);
			}
			writer.Write((byte)255);
		}

		private byte[] Encode(string text)
		{
			return Encoding.UTF8.GetBytes(text);
		}

		private void WriteValue(BinaryWriter writer, NXF value)
		{
			switch (value.EA)
			{
				case NXF.Type.Null:
					writer.Write((byte)0);
					return;
				case NXF.Type.Bool:
					// The tag itself carries the value, 1 for false and 2 for true, with no
					// payload.
					writer.Write((byte)((!value.YA) ? 1 : 2));
					return;
				case NXF.Type.NumberLong:
					this.WriteInteger(writer, value.SA);
					return;
				case NXF.Type.NumberFloat:
					writer.Write((byte)7);
					writer.Write((double)value.GA);
					return;
				case NXF.Type.String:
					this.WriteString(writer, value.HA);
					return;
				case NXF.Type.Array:
					writer.Write((byte)10);
					this.WriteArray(writer, value);
					return;
				case NXF.Type.Object:
					writer.Write((byte)11);
					this.WriteObject(writer, value);
					return;
				case NXF.Type.Baked:
					throw new FrameFormatInvalidException("Baked object are not supported");
				default:
					return;
			}
		}

		private void WriteInteger(BinaryWriter writer, long value)
		{
			// Picks the smallest width that holds the value: for example 100 takes tag 3 and one
			// byte, 1000 takes tag 4 and two bytes, and 100000 takes tag 5 and four bytes.
			if (value <= 127L && value >= -128L)
			{
				writer.Write((byte)3);
				writer.Write((sbyte)value);
				return;
			}
			if (value <= 32767L && value >= -32768L)
			{
				writer.Write((byte)4);
				writer.Write((short)value);
				return;
			}
			if (value <= 2147483647L && value >= -2147483648L)
			{
				writer.Write((byte)5);
				writer.Write((int)value);
				return;
			}
			writer.Write((byte)6);
			writer.Write(value);
		}

		private void WriteString(BinaryWriter writer, string text)
		{
			byte[] array = this.Encode(text);
			// Lengths under 255 fit in one byte under tag 8; anything longer gets tag 9 and a
			// two-byte length.
			if (array.Length < 255)
			{
				writer.Write((byte)8);
				writer.Write((byte)array.Length);
			}
			else
			{
				writer.Write((byte)9);
				writer.Write((ushort)array.Length);
			}
			writer.Write(array);
		}

		private void WriteArray(BinaryWriter writer, NXF value)
		{
			foreach (NXF current in value.CA)
			{
				this.WriteValue(writer, current);
			}
			writer.Write((byte)255);
		}
	}
}
