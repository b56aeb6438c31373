/*
 * Turns a string into code points mixed with inline control codes, then breaks them into lines by
 * measuring each one with a font. OV appends to the per-instance charCodes list, and QV empties
 * it. DV wraps that list using a word buffer and pooled line lists held in static fields. Every
 * instance shares those statics, so the next DV call anywhere clears and refills the lists DV
 * returned; use the result before calling DV again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace A {

    public sealed class RAN {

        #region Private Fields

        public static int BV;
        public static int VV;
        public static int NV;
        public static int FV;
        public static int AV;

        private static readonly List<int>                pendingWord = new List<int>();
        private static readonly List<List<int>>          lines       = new List<List<int>>();
        /// <summary>
        /// Twenty reusable line lists; getListForIndex hands them out cleared for indexes 0 to 19
        /// and allocates new lists after that.
        /// </summary>
        private static readonly List<int>[]              linePool    = new List<int>[20];

        #endregion

        /// <summary>
        /// Code points reach at most 0x10FFFF, while control codes start at 1 &lt;&lt; 24, so any
        /// value above 0xffffff is a control code.
        /// </summary>
        private List<int> charCodes = new List<int>();

        static RAN()
        {
            for (var i = 0; i < 20; i++) {
                linePool[i] = new List<int>();
            }
        }

        /// <summary>
        /// OV only appends, so call this before parsing new text.
        /// </summary>
        public void QV()
        {
            charCodes.Clear();
        }

        public void OV(string text)
        {
            if (text == null) {
                return;
            }

            for (var i = 0; i < text.Length; i++) {

                int cc = text[i];

                // Markup is only checked when the two characters after '[' exist; "[#]" becomes a
                // colour reset and skips to its ']'.
                if (cc == '[' && i < text.Length - 2 && text[i+1] == '#') {
                    if (text[i+2] == ']') {
                        charCodes.Add(ControlCode(2));
                        i += 2;
                        continue;
                    } else if (i < text.Length - 8 && text[i+8] == ']') {
                        // "[#FF8000]" gives ControlCode(1, 0xFF8000) and jumps 8 to the ']'. If
                        // the six characters are not hex, the '[' is kept as an ordinary
                        // character.
                        int rgb;
                        if (int.TryParse(text.Substring(i+2, 6), System.Globalization.NumberStyles.HexNumber, 
                                null, out rgb)) {

                            charCodes.Add(ControlCode(1, rgb));

                            i += 8;
                            continue;
                        }
                    }
                } else if (cc == '[' && i < text.Length - 2 && text[i+1] == '%') {
                    if (text[i+2] == ']') {
                        charCodes.Add(ControlCode(4));
                        i += 2;
                        continue;
                    }

                    // For "[%150]" the ']' sits 5 past i, so the digits "150" give ControlCode(3,
                    // 150). With no ']' or a non-integer, the '[' stays as text.
                    var n = text.IndexOf(']', i+1);
                    int frac;

                    if (n > 0 && int.TryParse(text.Substring(i+2, n - (i + 2)), System.Globalization.NumberStyles.Integer, 
                            null, out frac)) {
                        charCodes.Add(ControlCode(3, frac));
                        i = n;
                        continue;
                    }
                }

                // A low surrogate on its own (0xDC00 to 0xDFFF) is dropped.
                if ((cc & 0xfffffc00) == 0xdc00) {
                    continue;
                }

                // A high surrogate is dropped if it ends the text or the next unit is not a low
                // surrogate.
                if ((cc & 0xfffff800) == 0xd800) {

                    if (i == text.Length - 1)
                        continue;

                    var nc = text[i + 1];
                    if ((nc & 0xfffffc00) != 0xdc00)
                        continue;

                    // D83D followed by DE00 gives (0x3D << 10) + 0x200 + 0x10000 = 0x1F600; i++
                    // skips the low half.
                    cc = ((cc & 0x3ff) << 10) + (nc & 0x3ff) + 0x10000;
                    i++;
                }

                charCodes.Add(cc);
            }
        }

        /// <summary>
        /// The type goes in the top byte and the data in the low 24 bits: type 3 with 150 gives
        /// 0x03000096.
        /// </summary>
        private static int ControlCode(int type, int data = 0)
        {
            return (type << 24) | (data & 0xffffff);
        }

        /// <summary>
        /// Types 3 and 4 set a glyph size from the base size px; other types leave size unchanged.
        /// With px 64, 150 percent gives 96.
        /// </summary>
        public static void LV(int code, float px, ref int size)
        {
            switch (code >> 24) {

                case 4: // size reset
                    size = Mathf.RoundToInt(px);
                    break;

                case 3: // size in percent
                    size = Mathf.RoundToInt(px * (code & 0xffffff) / 100f);
                    break;
            }
        }

        /// <summary>
        /// Words collect in pendingWord and move into the current line at whitespace, joined by one
        /// space. Runs of whitespace therefore collapse, and whitespace itself is never stored.
        /// </summary>
        public List<List<int>> DV(IAN font, int px, float scale, Vector2 size,
                HorizontalWrapMode horzWrap, VerticalWrapMode vertWrap, int space, int spacing)
        {
            lines.Clear();

            var width = 0;
            var line = getListForIndex(0);
            // Base glyph size in device pixels; percent and reset size codes are taken from it.
            var maxLineWidth = px * scale;
            var maxLineWidthPx = horzWrap == HorizontalWrapMode.Overflow ? float.MaxValue : size.x * scale;
            // Rows that fit: size.y 300, px 64 and space 0 give floor(236 / 64) + 1 = 4.
            var maxRows = vertWrap == VerticalWrapMode.Overflow ? int.MaxValue : Mathf.FloorToInt((size.y - px) / (px + space)) + 1;
            var cx = Mathf.RoundToInt(px * scale);
            var wordWrap = false;

            pendingWord.Clear();
            for (var i = 0; i < charCodes.Count; i++) {
                var charCode = charCodes[i];

                // Size codes update cx at once and travel with the pending word, so they land on
                // the same line as the text after them.
                if (charCode > 0xffffff) {
                    LV(charCode, maxLineWidth, ref cx);
                    pendingWord.Add(charCode);
                    continue;
                }

                if (charCode <= ' ') {
                    if (line.Count > 0 && pendingWord.Count > 0) {
                        line.Add(' ');
                    }

                    line.AddRange(pendingWord);
                    pendingWord.Clear();
                }

                // Only the first space of a run adds width; newlines and other control characters
                // add none.
                if (charCode > ' ' || charCode == ' ' && !wordWrap) {
                    width += font.SV(charCode, cx) + spacing;
                }

                var newLine = width > maxLineWidthPx || charCode == '\n';
                // A single word wider than the line is split here, at the character that
                // overflowed; that character starts the next line.
                if (newLine && line.Count == 0) {
                    line.AddRange(pendingWord);
                    pendingWord.Clear();
                }

                if (charCode > ' ') {
                    pendingWord.Add(charCode);
                }

                // Width restarts at the width of the word carried onto the new line.
                if (newLine) {
                    width = 0;

                    for (var n = 0; n < pendingWord.Count; n++) {
                        width += font.SV(pendingWord[n], cx) + spacing;
                    }

                    lines.Add(line);
                    // Once the row limit is reached, the remaining characters and the pending word
                    // are dropped.
                    if (lines.Count >= maxRows) {
                        break;
                    }

                    line = getListForIndex(lines.Count);
                }

                wordWrap = charCode == ' ';
            }

            // While rows remain, the pending word ends the last line; empty text therefore yields
            // one empty line.
            if (lines.Count < maxRows) {
                if (line.Count > 0 && pendingWord.Count > 0) {
                    line.Add(' ');
                }

                line.AddRange(pendingWord);
                lines.Add(line);
            }

            return lines;
        }

        private static List<int> getListForIndex(int index)
        {
            if (index < 20) {
                var list = linePool[index];
                list.Clear();
                return list;
            } else {
                return new List<int>();
            }
        }
    }
}
