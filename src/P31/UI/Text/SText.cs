using A;

namespace P31.UI.Text
{
	/// <summary>
	/// A label that shows either a text as given or the text of a key in the current language.
	/// </summary>
	public sealed class SText : UnityEngine.UI.Text
	{
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public void SetTerm(string key, params object[] args)
		{
			text = EQF.JA(key, args).ToString();
		}
	}
}
