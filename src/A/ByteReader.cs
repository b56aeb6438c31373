/*
 * Parses UTF-8 text held in a byte array, moving one read offset forward through it. ReadLine
 * returns one line at a time and keeps newlines that sit inside double quotes. ReadDictionary and
 * ReadCSV pull lines through ReadLine and turn them into key/value pairs or a row of fields.
 * CanRead turns false once the offset passes the buffer end.
 */
namespace A {
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    public sealed class ByteReader {
        public ByteReader(byte[] bytes) {
            this.buffer = bytes;
        }

        public ByteReader(TextAsset asset) {
            this.buffer = asset.bytes;
        }

        private byte[] buffer;

        public bool CanRead {
            get {
                return this.buffer != null && this.offset < this.buffer.Length;
            }
        }

        private int offset;

        private static string ReadString(byte[] bytes, int start, int count) {
            return Encoding.UTF8.GetString(bytes, start, count);
        }

        public string ReadLine() {
            int length = this.buffer.Length;

            // Every byte below 32 is skipped, so blank lines, leftover CR or LF and leading tabs
            // are dropped.
            while (this.offset < length && this.buffer[this.offset] < 32) {
                this.offset++;
            }

            int end = this.offset;

            bool inQuotes = false;

            if (end < length) {
                for (;;) {
                    // At the buffer end, end moves one past length so that the minus one below
                    // keeps the last byte.
                    if (end >= length) {
                        end++;

                        break;
                    }

                    int character = this.buffer[end++];

                    if (character == 34) {
                        if (!inQuotes) {
                            inQuotes = true;
                        } else {
                            // Inside quotes a doubled quote is an escaped quote: quoting stays on
                            // and the second quote is skipped.
                            inQuotes = end < length && this.buffer[end] == 34;

                            if (inQuotes) {
                                end++;
                            }
                        }
                    }

                    if (!inQuotes && (character == 10 || character == 13)) {
                        break;
                    }
                }

                // end sits one past the terminating newline, hence the minus one: for the bytes a,
                // b, LF read from offset 0, end is 3 and the line is ab.
                string line = ReadString(this.buffer, this.offset, end - this.offset - 1);
                this.offset = end;

                return line;
            }

            this.offset = length;

            return null;
        }

        public Dictionary<string, string> ReadDictionary() {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            char[] separator = { '=' };

            while (this.CanRead) {
                string line = this.ReadLine();
                if (line == null) {
                    break;
                }

                if (line.StartsWith("//")) {
                    continue;
                }

                // Splits at the first '=' only, so values may contain '='. A line with no '=', or
                // with an empty key or value, leaves one part and is skipped; a repeated key keeps
                // its last value.
                string[] parts = line.Split(separator, 2, System.StringSplitOptions.RemoveEmptyEntries);

                if (parts.Length == 2) {
                    string key = parts[0].Trim();
                    // A literal backslash-n pair becomes a real newline.
                    string value = parts[1].Trim().Replace("\\n", "\n");
                    dictionary[key] = value;
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Shared by all readers: each ReadCSV call clears and refills this list and returns it, so
        /// a row must be copied before the next call.
        /// </summary>
        private static FastList<string> row = new FastList<string>();

        public FastList<string> ReadCSV() {
            row.Clear();

            if (this.CanRead) {
                string line = this.ReadLine();
                if (line == null) {
                    return null;
                }

                line = line.Replace("\\n", "\n");

                int wordStart = 0;
                bool insideQuotes = false;
                for (int index = 0, length = line.Length; index < length; ++index) {
                    char character = line[index];
                    switch (character) {
                        case ',': {
                            if (!insideQuotes) {
                                // Empty fields such as ",," are added as empty strings, so later
                                // values keep their column positions.
                                if (index >= wordStart) {
                                    row.Add(line.Substring(wordStart, index - wordStart).Replace("\"\"", "\""));
                                }

                                wordStart = index + 1;
                            }
                        }

                            break;
                        // An opening quote starts a field just after it. Inside quotes a doubled
                        // quote is stepped over and later collapsed by Replace; a lone quote ends
                        // the field and swallows a comma right after it. Example: a,"b,c",d gives
                        // a, b,c and d.
                        case '"': {
                            if (insideQuotes) {
                                if (index + 1 >= length) {
                                    if (index >= wordStart) {
                                        row.Add(line.Substring(wordStart, index - wordStart).Replace("\"\"", "\""));
                                    }

                                    // A closing quote at the end of the line finishes the row at
                                    // once.
                                    return row;
                                }

                                if (line[index + 1] != '"') {
                                    if (index >= wordStart) {
                                        row.Add(line.Substring(wordStart, index - wordStart).Replace("\"\"", "\""));
                                    }

                                    insideQuotes = false;

                                    if (line[index + 1] == ',') {
                                        index++;
                                        wordStart = index + 1;
                                    }
                                } else {
                                    index++;
                                }
                            } else {
                                wordStart = index + 1;
                                insideQuotes = true;
                            }
                        }
                            break;
                    }
                }

                // The last field is added only if text follows the last comma, so a trailing comma
                // adds no empty field.
                if (wordStart < line.Length && line.Length > wordStart) {
                    row.Add(line.Substring(wordStart, line.Length - wordStart).Replace("\"\"", "\""));
                }

                return row;
            }

            return null;
        }
    }
}
