// Stand-in of the Alt.NETType font library (Alt.NETType): faces load and glyphs report plain metrics
// worked out from the pixel size, face metrics from the font's 'head' and 'hhea' tables; no outlines
// are read and no ink is drawn (bitmaps stay blank).
using System;
using System.IO;

namespace Alt.NETType
{
    public enum ANT_Error
    {
        ANT_Err_Ok = 0,
        ANT_Err_Invalid_Argument = 6,
        ANT_Err_Invalid_Handle = 33
    }

    public enum ANT_Render_Mode
    {
        ANT_RENDER_MODE_NORMAL = 0
    }

    public partial class ANT_Library
    {
    }

    public partial class ANT_Face
    {
        internal ANT_Face(byte[] data)
        {
            Data = data;
            glyph = new ANT_GlyphSlot();
        }

        internal byte[] Data { get; private set; }

        internal int PixelWidth { get; set; }

        internal int PixelHeight { get; set; }

        public ANT_GlyphSlot glyph;
    }

    // The glyph last loaded into a face.
    public partial class ANT_GlyphSlot
    {
        internal int CharCode;
        internal int PixelSize;
    }

    // A 26.6 / 16.16 fixed-point vector as the library keeps advances.
    public partial class ANT_Vector
    {
        public int X;
        public int Y;

        public double X_int16p16_as_double
        {
            get { return X / 65536.0; }
        }
    }

    public partial class ANT_Glyph
    {
        internal int CharCode;
        internal int PixelSize;
        public ANT_Vector advance = new ANT_Vector();
    }

    public partial class ANT_Bitmap
    {
        public int width;
        public int rows;
        public byte[] buffer = new byte[0];
    }

    public partial class ANT_BitmapGlyph : ANT_Glyph
    {
        public int left;
        public int top;
        public ANT_Bitmap bitmap = new ANT_Bitmap();
    }

    // File access the library uses for fonts named by path; the game supplies a System.IO one.
    public abstract partial class IANTExtTools
    {
        protected IANTExtTools()
        {
        }

        protected abstract bool FileExists(string filename);

        protected abstract Stream FileOpenRead(string filename);
    }

    public static partial class ANT
    {
        public static ANT_Error ANT_Init_AltNETType(ref ANT_Library library)
        {
            library = new ANT_Library();
            return ANT_Error.ANT_Err_Ok;
        }

        public static ANT_Error ANT_Done_AltNETType(ref ANT_Library library)
        {
            library = null;
            return ANT_Error.ANT_Err_Ok;
        }

        public static ANT_Error ANT_New_Memory_Face(ANT_Library library, byte[] fileBase, int fileSize, int faceIndex, ref ANT_Face face)
        {
            if (library == null)
            {
                return ANT_Error.ANT_Err_Invalid_Handle;
            }
            if (fileBase == null || fileSize <= 0 || fileSize > fileBase.Length || faceIndex != 0)
            {
                return ANT_Error.ANT_Err_Invalid_Argument;
            }
            // Any bytes passing these checks make a face; the real library parses the font here,
            // returns an error for data it cannot read, and accepts any face index the file holds,
            // not just 0.
            face = new ANT_Face(fileBase);
            return ANT_Error.ANT_Err_Ok;
        }

        public static ANT_Error ANT_Done_Face(ref ANT_Face face)
        {
            face = null;
            return ANT_Error.ANT_Err_Ok;
        }

        public static ANT_Error ANT_Set_Pixel_Sizes(ANT_Face face, int pixelWidth, int pixelHeight)
        {
            if (face == null)
            {
                return ANT_Error.ANT_Err_Invalid_Handle;
            }
            // The width is stored but never read: glyph sizes follow the height only, and a zero
            // height is not replaced by the width as the real library does.
            face.PixelWidth = pixelWidth;
            face.PixelHeight = pixelHeight;
            return ANT_Error.ANT_Err_Ok;
        }

        // The character code serves as its glyph index; control characters have no glyph (0).
        public static int ANT_Get_Char_Index(ANT_Face face, int charCode)
        {
            if (face == null || charCode <= 0 || charCode > 0x10FFFF || (charCode < 0x10000 && char.IsControl((char)charCode)))
            {
                return 0;
            }
            return charCode;
        }

        public static ANT_Error ANT_Load_Glyph(ANT_Face face, int glyphIndex, int loadFlags)
        {
            if (face == null)
            {
                return ANT_Error.ANT_Err_Invalid_Handle;
            }
            // Index 0 is refused here, whereas the real library loads it as the font's
            // missing-glyph shape; loadFlags is ignored.
            if (glyphIndex <= 0)
            {
                return ANT_Error.ANT_Err_Invalid_Argument;
            }
            face.glyph.CharCode = glyphIndex;
            face.glyph.PixelSize = Math.Max(face.PixelHeight, 1);
            return ANT_Error.ANT_Err_Ok;
        }

        public static ANT_Error ANT_Get_Glyph(ANT_GlyphSlot slot, out ANT_Glyph glyph)
        {
            if (slot == null || slot.CharCode <= 0)
            {
                glyph = null;
                return ANT_Error.ANT_Err_Invalid_Argument;
            }
            glyph = new ANT_Glyph { CharCode = slot.CharCode, PixelSize = slot.PixelSize };
            // The advance comes from a rough class table, not the font's own metrics: 'A' at 20
            // pixels gives 20 × 0.65 = 13, stored as 851968.
            glyph.advance.X = (int)Math.Round(AdvanceOf(slot.CharCode, slot.PixelSize) * 65536.0);
            return ANT_Error.ANT_Err_Ok;
        }

        public static ANT_Error ANT_Done_Glyph(ref ANT_Glyph glyph)
        {
            glyph = null;
            return ANT_Error.ANT_Err_Ok;
        }

        // Gives a bitmap glyph whose box has the glyph's plain metrics; its pixels stay blank.
        public static ANT_Error ANT_Glyph_To_Bitmap(ref ANT_Glyph glyph, ANT_Render_Mode renderMode, ANT_Vector origin, bool destroy)
        {
            if (glyph == null)
            {
                return ANT_Error.ANT_Err_Invalid_Argument;
            }
            if (glyph is ANT_BitmapGlyph)
            {
                return ANT_Error.ANT_Err_Ok;
            }
            // origin and destroy are ignored; in the real library origin shifts the glyph before
            // rendering and destroy frees the source glyph.
            int size = glyph.PixelSize;
            double advance = AdvanceOf(glyph.CharCode, size);
            bool blank = glyph.CharCode < 0x10000 && char.IsWhiteSpace((char)glyph.CharCode);
            ANT_BitmapGlyph bitmapGlyph = new ANT_BitmapGlyph { CharCode = glyph.CharCode, PixelSize = size };
            bitmapGlyph.advance.X = glyph.advance.X;
            if (!blank)
            {
                int width = Math.Max(1, (int)Math.Round(advance * 0.8));
                int rows = Math.Max(1, (int)Math.Round(size * (IsLow(glyph.CharCode) ? 0.5 : 0.7)));
                bitmapGlyph.left = (int)Math.Round(advance * 0.1);
                bitmapGlyph.top = rows;
                bitmapGlyph.bitmap.width = width;
                bitmapGlyph.bitmap.rows = rows;
                bitmapGlyph.bitmap.buffer = new byte[width * rows];
            }
            glyph = bitmapGlyph;
            return ANT_Error.ANT_Err_Ok;
        }

        // Advance in pixels by rough character class: spaces and narrow marks, wide letters and
        // CJK, capitals and digits, the rest.
        private static double AdvanceOf(int charCode, int size)
        {
            if (charCode >= 0x2E80)
            {
                return size;
            }
            char c = (char)charCode;
            if (char.IsWhiteSpace(c))
            {
                return size * 0.28;
            }
            if ("iljtf.,:;!|'`()[]".IndexOf(c) >= 0)
            {
                return size * 0.3;
            }
            if ("mwMW@".IndexOf(c) >= 0)
            {
                return size * 0.85;
            }
            if (char.IsUpper(c) || char.IsDigit(c))
            {
                return size * 0.65;
            }
            return size * 0.55;
        }

        private static bool IsLow(int charCode)
        {
            return charCode < 0x80 && "acemnorsuvwxz".IndexOf((char)charCode) >= 0;
        }
    }
}

namespace Alt.NETType
{
    public partial class ANT_Face
    {
        private bool metricsRead;
        /// <summary>
        /// These values stay when no readable 'head' or 'hhea' table is found, where the real
        /// library would already have refused the face.
        /// </summary>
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
