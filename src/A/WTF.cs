/*
 * Decodes the same tagged binary objects as HTF, but with back-references. A key byte with its top
 * bit set names an earlier key by table index, and tag 12 names an earlier short string. New keys
 * and tag-8 strings are added to their tables as they are read, so frames must be decoded in the
 * order they were written.
 */
using System.IO;
using System.Text;

namespace A
{
	public sealed class WTF : EUF<NXF>
	{
		/// <summary>
		/// Indices run from 0 to 126, since index 127 would need key byte 255, the end marker. This
		/// table is never reset here, so keys carry over from one frame to the next.
		/// </summary>
		private readonly STF keyTable = new STF("key", 126);

		private readonly STF stringTable = new STF("string", 255);

		public NXF AA(BinaryReader reader, int size)
		{
			NXF result = this.ReadObject(reader);
			// String references hold only within one frame; the table starts over for the next
			// frame.
			this.stringTable.FA();
			return result;
		}

		private NXF ReadObject(BinaryReader reader)
		{
			NXF result = new NXF(NXF.Type.Object);
			while (true)
			{
				byte keyByte = reader.ReadByte();
				if (keyByte == 255)
				{
					break;
				}
				string key;
				if ((keyByte & 128) != 0)
				{
					// For example, key byte 0x85 refers to key-table entry 5.
					key = this.keyTable.IA((int)(keyByte ^ 128));
				}
				else
				{
					// A new key is recorded before its value is read, so keys inside a nested
					// value get later indices.
					key = this.keyTable.JA(this.ReadString(reader, (int)keyByte));
				}
				try
				{
					NXF value = this.ReadValue(reader, reader.ReadByte());
					result.CF(key, value);
				}
				catch (IOException ex)
				{
					throw new FrameFormatInvalidException("Unexpected exception reading value for key " + key, ex);
				}
			}
			return result;
		}

		private NXF ReadValue(BinaryReader reader, byte valueType)
		{
			switch (valueType)
			{
				case 0:
					return new NXF(NXF.Type.Null);
				case 1:
					return new NXF(false);
				case 2:
					return new NXF(true);
				case 3:
					return new NXF((int)((sbyte)reader.ReadByte()));
				case 4:
					return new NXF((int)reader.ReadInt16());
				case 5:
					return new NXF(reader.ReadInt32());
				case 6:
					return new NXF((long)reader.ReadInt64());
				case 7:
					return new NXF((float)reader.ReadDouble());
				case 8:
					// Short strings are recorded; long tag-9 strings are not, so they can never be
					// referenced.
					return NXF.NA(this.stringTable.JA(this.ReadString(reader, (int)reader.ReadByte())));
				case 9:
					return NXF.NA(this.ReadString(reader, (int)reader.ReadUInt16()));
				case 10:
					return this.ReadArray(reader);
				case 11:
					return this.ReadObject(reader);
				case 12:
					// The index byte can reach 255, matching the string table's 256 slots.
					return NXF.NA(this.stringTable.IA((int)reader.ReadByte()));
			}
			throw new FrameFormatInvalidException("Unknown type 0x" + valueType.ToString("X2"));
		}

		private NXF ReadArray(BinaryReader reader)
		{
			NXF result = new NXF(NXF.Type.Array);
			int i = 0;
			while (true)
			{
				byte valueType = reader.ReadByte();
				if (valueType == 255)
				{
					break;
				}
				try
				{
					NXF value = this.ReadValue(reader, valueType);
					result.EF(value);
				}
				catch (IOException ex)
				{
					throw new FrameFormatInvalidException("Unexpected exception reading value at index " + i, ex);
				}
				i++;
			}
			return result;
		}

		private string ReadString(BinaryReader reader, int length)
		{
			byte[] bytes = reader.ReadBytes(length);
			return Encoding.UTF8.GetString(bytes);
		}
	}
}
