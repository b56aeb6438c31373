/*
 * Checks that the binary frame and the JSON text both read back the same value tree.
 * EveryValueType builds a tree that covers each value kind. Write turns it into a frame of exact
 * length, which both readers then parse, and their printed text is compared with the original's.
 * Further tests pin the bytes of a small frame, the refusal of an oversized key or string, JSON
 * parsing and printing, and a ProgressionState sent through JSON and back.
 */
using System.IO;
using A;
using Xunit;

namespace Security.Tests
{
    // The game talks to its server in a binary form of its JSON tree (NXF): GTF writes a frame,
    // HTF and WTF read it back. Progress and settings are kept as JSON text of the same tree.
    public class SerializationTests
    {
        /// <summary>
        /// Integers are sized to fit a byte, a short, an int and a long in turn. The string is 300
        /// characters long, and one nested object sits both inside the array and directly on the
        /// root.
        /// </summary>
        private static NXF EveryValueType()
        {
            NXF nested = new NXF(NXF.Type.Object);
            nested.CF("name", "inner");
            nested.CF("flag", true);

            NXF list = new NXF(NXF.Type.Array);
            list.EF(new NXF(7));
            list.EF(NXF.NA("seven"));
            list.EF(new NXF());
            list.EF(nested);

            NXF root = new NXF(NXF.Type.Object);
            root.CF("none", new NXF(NXF.Type.Null));
            root.CF("no", false);
            root.CF("yes", true);
            root.CF("byte", -100);
            root.CF("short", 1000);
            root.CF("int", 100000);
            root.CF("long", 5000000000L);
            root.CF("float", 1.5f);
            root.CF("text", "short text");
            root.CF("longText", new string('x', 300));
            root.CF("list", list);
            root.CF("object", nested);
            return root;
        }

        /// <summary>
        /// Writes into a 4096-byte scratch buffer, then copies out only as many bytes as the
        /// writer's returned count. The test with a 5000-character string expects the writer to
        /// throw rather than fill this buffer.
        /// </summary>
        private static byte[] Write(NXF value)
        {
            byte[] buffer = new byte[4096];
            int length = new GTF().Z(buffer, 0, value);
            byte[] frame = new byte[length];
            System.Array.Copy(buffer, frame, length);
            return frame;
        }

        [Fact]
        public void BinaryFrameReadsBackEveryValueTypeWithBothReaders()
        {
            NXF original = EveryValueType();
            byte[] frame = Write(original);

            // Each reader gets its own stream over the same frame, because reading moves the
            // stream's position. The frame length is passed as the byte count.
            NXF plain = new HTF().AA(new BinaryReader(new MemoryStream(frame)), frame.Length);
            NXF tabled = new WTF().AA(new BinaryReader(new MemoryStream(frame)), frame.Length);

            // Printed text compares the whole tree at once; the asserts after it pin the number
            // types directly, with 5000000000 kept as a long and 1.5 as a float.
            Assert.Equal(original.ToString(), plain.ToString());
            Assert.Equal(original.ToString(), tabled.ToString());
            Assert.Equal(NXF.Type.NumberLong, plain.WF("long").EA);
            Assert.Equal(5000000000L, plain.WF("long").SA);
            Assert.Equal(NXF.Type.NumberFloat, plain.WF("float").EA);
            Assert.Equal(300, plain.WF("longText").HA.Length);
        }

        [Fact]
        public void IntegersTakeTheSmallestEncodingAndOversizedDataIsRefused()
        {
            NXF small = new NXF(NXF.Type.Object);
            small.CF("a", 100);
            // Key length, key, type 3, one byte, end of object.
            Assert.Equal(new byte[] { 1, (byte)'a', 3, 100, 255 }, Write(small));

            NXF longKey = new NXF(NXF.Type.Object);
            longKey.CF(new string('k', 128), 1);
            // A key of 128 characters must make the writer throw before any frame is returned.
            Assert.Throws<FrameFormatInvalidException>(() => Write(longKey));

            NXF big = new NXF(NXF.Type.Object);
            big.CF("blob", new string('x', 5000));
            Assert.Throws<FrameFormatInvalidException>(() => Write(big));
        }

        [Fact]
        public void JsonTextParsesPrintsAndReportsMissingFieldsAsNull()
        {
            string text = "{\"a\":1,\"b\":[true,null,\"q\\\"uote\"],\"c\":{\"d\":-2.5}}";
            NXF json = new NXF(text, -2, false, false);

            // Printing with false must give back the input character for character: no added
            // spaces, and the escaped quote inside the array written back with its backslash.
            Assert.Equal(text, json.BF(false));
            Assert.Equal(1L, json.WF("a").SA);
            Assert.Equal("q\"uote", json.WF("b").CA[2].HA);
            Assert.Equal(-2.5f, json.WF("c").WF("d").XA);
            Assert.True(json.WF("missing").KF);
            Assert.Null(json.WF("missing").CA);
            Assert.True(new NXF("{not json", -2, false, false).KF);
            Assert.True(new NXF(string.Empty, -2, false, false).KF);
        }

        [Fact]
        public void StateWrittenToJsonReadsBackTheSame()
        {
            NXF saved = new NXF("{\"xpLevel\":3,\"xpProgress\":40,\"heroRosterCapExpansion\":2}", -2, false, false);

            // Reads the saved fields into a ProgressionState, writes it back, then parses the
            // printed text again. The checks therefore cover text, tree and object together.
            ProgressionState state = JOF.UA<ProgressionState>(saved);
            NXF written = JOF.DA(state, null);
            ProgressionState reread = JOF.UA<ProgressionState>(new NXF(written.BF(false), -2, false, false));

            Assert.Equal(3, reread.XpLevel);
            Assert.Equal(40, reread.XpProgress);
            Assert.Equal(2, reread.HeroRosterCapExpansion);
            // The written tree must print the same text as the input, key order included.
            Assert.Equal(saved.BF(false), written.BF(false));
            Assert.Equal(JOF.PA(state, false, null), JOF.PA(reread, false, null));
        }
    }
}
