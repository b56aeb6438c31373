/*
 * Turns text keys and numbers into the strings the racing screens show. Get resolves a
 * LocalizedText by filling its key's format with one argument: a nested text resolved first, else
 * an int in invariant form, else the string argument. Durations, distances and counts get fixed
 * formats that ignore the device culture.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace A
{
    /// <summary>
    /// The racing game's texts and number formats. No language table ships with this build, so a
    /// text key reads as itself; only "$" (a literal, see BR) has a text.
    /// </summary>
    public static class ZXR
    {
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string> { { "$", "{0}" } };

        public static string VA(string key, string argument)
        {
            string format;
            // An unknown key comes back as itself and its argument is dropped; only "$" formats,
            // so BR("x") resolves back to "x".
            return texts.TryGetValue(key, out format) ? string.Format(format, argument) : key;
        }

        public static string Get(LocalizedText text)
        {
            // Nesting recurses, so a chain of nested texts resolves innermost first.
            if (text.NestedText != null)
                return VA(text.Text, Get(text.NestedText));
            if (text.IntArgument != null)
                return VA(text.Text, text.IntArgument.Value.ToString(CultureInfo.InvariantCulture));
            return VA(text.Text, text.StringArgument);
        }

        public static LocalizedText BR(string literal)
        {
            return new LocalizedText("$", literal);
        }

        public static string TA(string text)
        {
            return text.ToUpperInvariant();
        }

        public static string CA(this int position)
        {
            return position + ".";
        }

        public static string KA(int meters)
        {
            return meters + " m";
        }

        public static string SA(int count)
        {
            // Groups thousands with commas whatever the device culture: 1234567 gives "1,234,567".
            return count.ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Minutes, seconds and milliseconds, e.g. 65.5 gives "01:05.500".
        /// </summary>
        public static string XA(float seconds)
        {
            int milliseconds = Mathf.RoundToInt(seconds * 1000);
            // Minutes wrap at 60, so hours are dropped: 3725.5 s is 3725500 ms, giving
            // "02:05.500".
            return string.Format("{0:00}:{1:00}.{2:000}", milliseconds / 60000 % 60, milliseconds / 1000 % 60, milliseconds % 1000);
        }

        public static string ZA(int seconds)
        {
            // Also drops whole hours: 3725 gives "02:05".
            return string.Format("{0:00}:{1:00}", seconds / 60 % 60, seconds % 60);
        }

        public static string WV(string arena)
        {
            return "arenaname." + arena;
        }

        public static string GetTierName(string tier)
        {
            return "tiername." + tier;
        }
    }
}
