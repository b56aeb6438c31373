/*
 * Holds a text key together with at most one argument (an int, a string or another LocalizedText)
 * that Localization.Get resolves later, so a value can be stored and shown again in whatever
 * language is current at that time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class LocalizedText
    {
        public string Text;  // formatted string key, the string is stored in language file under this key
        public string StringArgument;  // string for formatting
        public int? IntArgument;  // integer for formatting
        public LocalizedText NestedText;

        public LocalizedText(string text)
        {
            Text = text;
        }

        public LocalizedText(string text, LocalizedText nestedText)
        {
            Text = text;
            NestedText = nestedText;
        }

        public LocalizedText(string text, string tstr)
        {
            Text = text;
            StringArgument = tstr;
        }

        public LocalizedText(string text, int tint)
        {
            Text = text;
            IntArgument = tint;
        }

        /// <summary>
        /// Copies the argument onto a new key, checking int first, then string, then nested text,
        /// the same order Get uses.
        /// </summary>
        public LocalizedText WithKey(string key)
        {
            if (IntArgument != null)
                return new LocalizedText(key, IntArgument.Value);
            if (StringArgument != null)
                return new LocalizedText(key, StringArgument);
            return new LocalizedText(key, NestedText);
        }
    }
}
