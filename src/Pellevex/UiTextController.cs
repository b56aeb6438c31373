using A;

namespace Pellevex
{
    /// <summary>
    /// A label that shows either a caption as given or the text of a key in the current language.
    /// </summary>
    public sealed class UiTextController : UnityEngine.UI.Text
    {
        public string Caption
        {
            get { return text; }
            set { text = value; }
        }

        public void TextId(string key, params object[] args)
        {
            text = EQF.JA(key, args).ToString();
        }
    }
}
