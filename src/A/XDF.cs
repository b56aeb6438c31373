/*
 * Lays out rich text for a dynamic font by turning text into integer codes and then wrapping or
 * measuring them. Characters are stored as Unicode code points. Markup tags become commands, with
 * the command in the top byte and a 24-bit argument below, so any code above 16777215 is a
 * command. SA and WA append codes, YA clears them, UA wraps them and OA measures them. The word
 * and line buffers are static and shared by every instance, so the lines UA returns stay valid
 * only until the next UA or WA call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace A
{
    public sealed class XDF
    {
        /// <summary>
        /// Codes of the word being collected; it moves onto the current line at whitespace or at a
        /// line break.
        /// </summary>
        private static readonly List<int> WordBuffer = new List<int>();

        private static readonly List<List<int>> LineBuffer = new List<List<int>>();

        /// <summary>
        /// Reusable lists: line n of a layout reuses entry n, and WA borrows entry 0 as scratch,
        /// which clears the first line of a previous layout.
        /// </summary>
        private static readonly List<int>[] LinePool = new List<int>[20];

        private List<int> _codes = new List<int>();

        private static int I;

        private static int Z;

        private static int KA;

        public static int AA;

        public static int FA;

        private static int EA;

        public static int IA;

        public static int JA;

        static XDF()
        {
            for (int index = 0; index < 20; ++index)
                XDF.LinePool[index] = new List<int>();
        }

        public void YA()
        {
            this._codes.Clear();
        }

        /// <summary>
        /// Turns tags into commands: [#] gives command 2, [#!] gives command 1 with the given
        /// colour, [#RRGGBB] gives command 1 with that hex value, and [-] gives command 3, which UA
        /// treats as a soft hyphen. An unrecognised tag stays as plain characters.
        /// </summary>
        public void SA(string text, Color32 colour)
        {
            if (text == null)
                return;
            
            for (int index = 0; index < text.Length; ++index)
            {
                int code = text[index];
                // A tag needs at least two characters after the bracket, so a '[' among the last
                // two characters is kept as text.
                if (code == 91 && index < text.Length - 2) // '['
                {
                    switch (text[index + 1])
                    {
                        case '#':
                            if (text[index + 2] == ']') // Hash reset
                            {
                                this._codes.Add(XDF.Encode(2, 0));
                                index += 2;
                                continue;
                            }
                            
                            if (text[index + 2] == '!' && index < text.Length - 3 && text[index + 3] == ']') // Hash reset with exclamation reset
                            {
                                this._codes.Add(XDF.Encode(1, colour));
                                index += 3;
                                continue;
                            }

                            // The six characters after '[#' must parse as hex; if they don't, the
                            // bracket falls through as a normal character. For example, [#FF8800]
                            // yields 0x01FF8800.
                            if (index < text.Length - 8 && text[index + 8] == ']') // Custom HEX colour
                            {
                                if (int.TryParse(text.Substring(index + 2, 6), NumberStyles.HexNumber, null, out int key))
                                {
                                    this._codes.Add(XDF.Encode(1, key));
                                    index += 8;
                                    continue; // continue for loop
                                }
                            }
                            break;
                        // Consumes the bracket, the '-' and the next character as one tag.
                        case '-':
                            this._codes.Add(XDF.Encode(3));
                            index += 2;
                            continue;
                    }
                }

                // A lone low surrogate is dropped, as is a high surrogate that is last or not
                // followed by a low one; a valid pair is merged.
                if ((code & 0xFFFFFC00) != 0xDC00)
                {
                    if ((code & 0xFFFFF800) == 0xD800)
                    {
                        if (index == text.Length - 1) continue;
                        int low = text[index + 1];
                        if ((low & 0xFFFFFC00) != 0xDC00) continue;
                        // Stores the full code point: U+1F600 (D83D DE00) becomes 0x1F600.
                        code = ((code & 0x3FF) << 10) + (low & 0x3FF) + 0x10000;
                        ++index;
                    }

                    this._codes.Add(code);
                }
            }
        }

        public void SA(char character)
        {
            this._codes.Add((int) character);
        }

        /// <summary>
        /// Digits come out lowest first, so they go into a scratch list and are copied back in
        /// reverse: 305 collects 5, 0, 3 and appends '3', '0', '5'.
        /// </summary>
        public void WA(int value)
        {
            if (value == 0)
            {
                _codes.Add('0');
                return;
            }

            var list = LinePool[0];
            list.Clear();
            while (value != 0)
            {
                list.Add('0' + (value % 10));
                value /= 10;
            }

            for (var index = list.Count - 1; index >= 0; --index)
                _codes.Add(list[index]);
        }

        /// <summary>
        /// Keeps only the low 24 bits of the argument; Encode(1, 0xFF8800) is 0x01FF8800. The
        /// colour overload below packs red, green and blue and drops alpha.
        /// </summary>
        private static int Encode(int command, int argument = 0)
        {
            return command << 24 | argument & 16777215;
        }

        private static int Encode(int command, Color32 colour)
        {
            return command << 24 | colour.r << 16 | colour.g << 8 | colour.b;
        }

        /// <summary>
        /// Widths come from the font's advances at the scaled size. Commands other than 3 travel
        /// with the current word but add no width.
        /// </summary>
        public List<List<int>> UA(DynamicFont font, int fontSize, float scale, Vector2 size, HorizontalWrapMode horizontalMode, VerticalWrapMode verticalMode, int lineSpacing, int characterSpacing)
        {
            XDF.LineBuffer.Clear();
            int lineWidth = 0;
            List<int> line = XDF.GetPooledLine(0);

            float maxWidth;
            if (horizontalMode == HorizontalWrapMode.Wrap)
                maxWidth = size.x * scale;
            else
                maxWidth = float.MaxValue;

            int maxLines;
            // One line for the first font size, plus one per further line height. Height 100, font
            // size 20 and spacing 5 give floor(80 / 25) + 1 = 4.
            if (verticalMode == VerticalWrapMode.Truncate)
                maxLines = Mathf.FloorToInt((size.y - fontSize) / (fontSize + lineSpacing)) + 1;
            else
                maxLines = int.MaxValue;

            int scaledSize = Mathf.RoundToInt(fontSize * scale);
            bool previousWasSpace = false;
            int hyphenPosition = 0;
            XDF.WordBuffer.Clear();
            for (int index = 0; index < this._codes.Count; ++index)
            {
                int code = this._codes[index];
                bool isSoftHyphen = false;
                // A real hyphen records the word position negated, marking it hard; a soft hyphen
                // records it positive. At a break, the word can be split just after that position.
                if (code == 45)
                    hyphenPosition = -XDF.WordBuffer.Count;

                if (code > 16777215)
                {
                    if ((code >> 24) != 3)
                    {
                        XDF.WordBuffer.Add(code);
                        continue;
                    }

                    // A soft hyphen is measured like '-' but not stored; it appears only if the
                    // line breaks there, and its width is taken back after the break test.
                    isSoftHyphen = true;
                    hyphenPosition = XDF.WordBuffer.Count;
                    code = 45;
                }

                // Whitespace ends the word: it moves onto the line with one space before it when
                // both are non-empty, and the hyphen mark is reset.
                if (code <= 32)
                {
                    if (line.Count > 0 && XDF.WordBuffer.Count > 0)
                        line.Add(32);
                    line.AddRange(XDF.WordBuffer);
                    XDF.WordBuffer.Clear();
                    hyphenPosition = 0;
                }

                int previousWidth = lineWidth;
                if (code > 32 || code == 32 && !previousWasSpace)
                    lineWidth += font.GetAdvance(code, scaledSize) + characterSpacing;
                // The last character's trailing spacing may pass the limit; a newline always
                // breaks. Runs of whitespace count one space.
                bool breakLine = lineWidth > maxWidth + characterSpacing || code == 10;
                if (isSoftHyphen)
                    lineWidth = previousWidth;
                bool hardHyphen = hyphenPosition < 0;
                // An empty line at a break means the word alone is too wide. It is split after the
                // hyphen mark with '-' added when possible, or placed whole. A hard hyphen's own
                // '-' is removed from the remainder.
                if (breakLine && line.Count == 0)
                {
                    if (hardHyphen)
                        hyphenPosition = -hyphenPosition;
                    if (hyphenPosition > 0 && hyphenPosition < XDF.WordBuffer.Count)
                    {
                        for (int wordIndex = 0; wordIndex < hyphenPosition; ++wordIndex)
                            line.Add(XDF.WordBuffer[wordIndex]);
                        line.Add(45);
                        XDF.WordBuffer.RemoveRange(0, hyphenPosition + (hardHyphen ? 1 : 0));
                    }
                    else
                    {
                        line.AddRange(XDF.WordBuffer);
                        XDF.WordBuffer.Clear();
                    }

                    hyphenPosition = 0;
                }

                if (code > 32 && !isSoftHyphen)
                    XDF.WordBuffer.Add(code);
                if (breakLine)
                {
                    // On the last allowed line in truncate mode, the pending word is appended and
                    // layout stops; the ellipsis step below then shortens the line.
                    if (XDF.LineBuffer.Count == maxLines - 1 && verticalMode == VerticalWrapMode.Truncate)
                    {
                        if (line.Count > 0 && XDF.WordBuffer.Count > 0)
                            line.Add(32);

                        line.AddRange(XDF.WordBuffer);
                        XDF.LineBuffer.Add(line);
                        break;
                    }

                    if (hardHyphen)
                        hyphenPosition = -hyphenPosition;
                    if (hyphenPosition > 0 && hyphenPosition < XDF.WordBuffer.Count)
                    {
                        line.Add(32);
                        for (int wordIndex = 0; wordIndex < hyphenPosition; ++wordIndex)
                        {
                            line.Add(XDF.WordBuffer[wordIndex]);
                        }

                        line.Add(45);
                        XDF.WordBuffer.RemoveRange(0, hyphenPosition + (hardHyphen ? 1 : 0));
                        hyphenPosition = 0;
                    }

                    // The next line starts with the width of what remains in the word buffer,
                    // since those codes will go on it.
                    lineWidth = 0;
                    for (int wordIndex = 0; wordIndex < XDF.WordBuffer.Count; ++wordIndex)
                        lineWidth += font.GetAdvance(XDF.WordBuffer[wordIndex], scaledSize) + characterSpacing;
                    XDF.LineBuffer.Add(line);

                    if (XDF.LineBuffer.Count >= maxLines)
                        break;
                    
                    // Beyond twenty lines a new list is allocated instead of a pooled one.
                    line = XDF.GetPooledLine(XDF.LineBuffer.Count);
                }

                previousWasSpace = code == 32;
            }

            // If lines remain, the pending word ends the last line. Otherwise, in truncate mode,
            // the last three visible codes of the final line become dots.
            if (XDF.LineBuffer.Count < maxLines)
            {
                if (line.Count > 0 && XDF.WordBuffer.Count > 0)
                    line.Add(32);
                line.AddRange(XDF.WordBuffer);
                XDF.LineBuffer.Add(line);
            }
            else if (verticalMode == VerticalWrapMode.Truncate && XDF.LineBuffer.Count > 0)
            {
                List<int> lastLine = XDF.LineBuffer[XDF.LineBuffer.Count - 1];
                int position = lastLine.Count - 1;
                for (int dot = 0; dot < 3; ++dot)
                {
                    // Commands are skipped and whitespace is removed before a dot is placed: a
                    // line ending in 'ab cd' becomes 'a...'.
                    while (position >= 0 && lastLine[position] > 16777215)
                        --position;

                    if (position < 0)
                        break;
                    if (lastLine[position] <= 32)
                    {
                        lastLine.RemoveAt(position);
                        --position;
                    }

                    if (position < 0)
                        break;
                    lastLine[position] = 46; // .
                    --position;
                }
            }

            return XDF.LineBuffer;
        }

        /// <summary>
        /// Returns the widest unbreakable piece divided by scale, the narrowest width the text can
        /// wrap into. Pieces end at whitespace and just after a hyphen, soft or hard.
        /// </summary>
        public float OA(DynamicFont font, int fontSize, float scale, int characterSpacing)
        {
            float maxWidth = 0.0f;
            int wordWidth = 0;
            int scaledSize = Mathf.RoundToInt(fontSize * scale);
            for (int index = 0; index < this._codes.Count; ++index)
            {
                int code = this._codes[index];
                if (code > 16777215)
                {
                    if ((code >> 24) != 3)
                    {
                        XDF.WordBuffer.Add(code);
                        continue;
                    }

                    code = 45;
                }

                if (code <= 32)
                {
                    maxWidth = Mathf.Max(maxWidth, wordWidth);
                    wordWidth = 0;
                }
                else
                {
                    int glyphWidth = font.GetAdvance(code, scaledSize);
                    // Spacing counts only between characters of one piece, not before its first.
                    int spacing = wordWidth > 0 ? characterSpacing : 0;
                    wordWidth += glyphWidth + spacing;
                    if (code == 45)
                    {
                        maxWidth = Mathf.Max(maxWidth, wordWidth);
                        wordWidth = 0;
                    }
                }
            }

            return Mathf.Max(maxWidth, wordWidth) / scale;
        }

        private static List<int> GetPooledLine(int lineIndex)
        {
            if (lineIndex >= 20)
                return new List<int>();
            var list = XDF.LinePool[lineIndex];
            list.Clear();
            return list;
        }

        /// <summary>
        /// Asks the atlas for each code's glyph at this size and discards the results, so only what
        /// TryGetGlyph does as a side effect matters.
        /// </summary>
        public void LA(Atlas font, int size)
        {
            for (var index = 0; index < this._codes.Count; ++index)
            {
                Atlas.GlyphInfo glyphFeatures;
                font.TryGetGlyph(_codes[index], size, out glyphFeatures);
            }
        }
    }
}
