namespace A
{
	/// <summary>
	/// A plain text among a button's contents: shown as it is, not looked up as a text key.
	/// </summary>
	public sealed class CQF
	{
		public readonly string I;

		private CQF(string text)
		{
			I = text;
		}

		public static CQF Z(string text)
		{
			return new CQF(text);
		}

		public override string ToString()
		{
			return I;
		}
	}
}
