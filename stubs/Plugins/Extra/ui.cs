// Stand-in of the Alt.NETType font library: the face metrics the game reads, taken from the font's
// 'head' and 'hhea' tables (plain 0.8 / -0.2 em of 2048 units when the data has no such tables).
using System;

namespace Alt.NETType
{
    public partial class ANT_Face
    {
        private bool metricsRead;
        private int unitsPerEm = 2048;
        private int ascent = 1638;
        private int descent = -410;

        public int units_per_EM
        {
            get { ReadMetrics(); return unitsPerEm; }
        }

        public int ascender
        {
            get { ReadMetrics(); return ascent; }
        }

        public int descender
        {
            get { ReadMetrics(); return descent; }
        }

        private void ReadMetrics()
        {
            if (metricsRead)
            {
                return;
            }
            metricsRead = true;
            byte[] data = Data;
            if (data == null || data.Length < 12)
            {
                return;
            }
            int tables = U16(data, 4);
            for (int i = 0; i < tables; i++)
            {
                int record = 12 + i * 16;
                if (record + 16 > data.Length)
                {
                    return;
                }
                string tag = new string(new[] { (char)data[record], (char)data[record + 1], (char)data[record + 2], (char)data[record + 3] });
                int offset = (int)((uint)U16(data, record + 8) << 16 | (uint)U16(data, record + 10));
                if (tag == "head" && offset + 20 <= data.Length)
                {
                    unitsPerEm = U16(data, offset + 18);
                }
                else if (tag == "hhea" && offset + 8 <= data.Length)
                {
                    ascent = (short)U16(data, offset + 4);
                    descent = (short)U16(data, offset + 6);
                }
            }
        }

        private static int U16(byte[] data, int index)
        {
            return data[index] << 8 | data[index + 1];
        }
    }
}
