/*
 * Parses the tagged binary form that GTF writes back into an NXF tree, reading one top-level
 * object straight from the stream. ReadObject and ReadArray loop until the 255 end marker and hand
 * each tag to ReadValue, which recurses back into them for nested arrays and objects. Stream
 * errors while reading a value are rewrapped as frame-format errors that name the key or array
 * index.
 */
using System.IO;
using System.Text;

namespace A
{
    //	BSON = Binary JSON

    public sealed class HTF : EUF<NXF>
    {
        /// <summary>
        /// size is not used; the end of the data comes from the object's own 255 marker.
        /// </summary>
        public NXF AA(BinaryReader reader, int size)
        {
            return this.ReadObject(reader);
        }

        private NXF ReadObject(BinaryReader reader)
        {
            NXF result = new NXF(NXF.Type.Object);
            while (true)
            {
                byte keyLength = reader.ReadByte();
                if (keyLength == 255)
                {
                    break;
                }
                // Bytes 128 to 254 cannot start a key, because keys are limited to 127 bytes.
                if (keyLength > 127)
                {
                    throw new FrameFormatInvalidException("Unknown field type 0x" + keyLength.ToString("X2"));
                }
                // The key length and key bytes are read outside the try, so only failures while
                // reading the value get the key in their message.
                string key = this.ReadString(reader, keyLength);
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
                    // Tags 3 to 5 all widen to int, so 1000 written under tag 4 reads back as the
                    // int 1000; only tag 6 yields a long.
                    return new NXF((int)((sbyte)reader.ReadByte()));
                case 4:
                    return new NXF((int)reader.ReadInt16());
                case 5:
                    return new NXF(reader.ReadInt32());
                case 6:
                    return new NXF((long)reader.ReadInt64());
                case 7:
                    // The eight-byte double is narrowed to float to build the value.
                    return new NXF((float)reader.ReadDouble());
                case 8:
                    return NXF.NA(this.ReadString(reader, reader.ReadByte()));
                case 9:
                    // Tag 9 carries a two-byte length, used for strings of 255 bytes or more.
                    return NXF.NA(this.ReadString(reader, reader.ReadUInt16()));
                case 10:
                    return this.ReadArray(reader);
                case 11:
                    return this.ReadObject(reader);
            }
            throw new FrameFormatInvalidException("Unknown type 0x" + valueType.ToString("X2"));
        }

        private NXF ReadArray(BinaryReader reader)
        {
            NXF result = new NXF(NXF.Type.Array);
            // i only counts values, for the error message.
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
            // If the stream ends early, ReadBytes returns fewer bytes instead of throwing, so a
            // truncated string decodes short.
            byte[] bytes = reader.ReadBytes(length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
