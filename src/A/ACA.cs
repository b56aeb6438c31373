using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// The racing game's text label: GA is its text as shown, and JA sets it from a text key.
    /// </summary>
    public sealed class ACA : Text
    {
        public string GA
        {
            get { return text; }
            set { text = value; }
        }

        public void JA(LocalizedText value)
        {
            GA = ZXR.Get(value);
        }

        public void JA(string key)
        {
            JA(new LocalizedText(key));
        }

        public void JA(string key, int argument)
        {
            JA(new LocalizedText(key, argument));
        }

        public void JA(string key, string argument)
        {
            JA(new LocalizedText(key, argument));
        }

        public void JA(string key, LocalizedText argument)
        {
            JA(new LocalizedText(key, argument));
        }

        /// <summary>
        /// Names a text the label will show later, so its glyphs can be prepared; this Text lays out
        /// no glyphs, so nothing is prepared.
        /// </summary>
        public void ZA(string text)
        {
        }
    }
}
