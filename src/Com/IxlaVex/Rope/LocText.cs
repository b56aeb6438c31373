using A;

namespace Com.IxlaVex.Rope {
	/// <summary>
	/// A label that shows the text of a key in the current language, filled with the arguments.
	/// </summary>
	public sealed class LocText : UnityEngine.UI.Text {
		public string Text {
			get { return text; }
			set { text = value; }
		}

		public void Set(string key, params object[] args) {
			text = EQF.JA(key, args).ToString();
		}
	}
}
