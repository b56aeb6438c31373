using System;

namespace A
{
	/// <summary>
	/// A text by key, with what the key's text is filled with: a nested text (Z), a string (KA), a
	/// number (AA), format arguments (FA) or a handler that gives each named parameter (IA). JQF.WF
	/// makes the shown string of it.
	/// </summary>
	public sealed class EQF
	{
		public string I;
		public EQF Z;
		public string KA;
		public int? AA;
		public object[] FA;
		public Func<string, string> IA;

		public EQF(string key)
		{
			I = key;
		}

		public EQF(string key, string argument)
		{
			I = key;
			KA = argument;
		}

		public EQF(string key, int number)
		{
			I = key;
			AA = number;
		}

		public EQF(string key, EQF text)
		{
			I = key;
			Z = text;
		}

		public EQF(string key, params object[] args)
		{
			I = key;
			FA = args;
		}

		public static EQF RA(string key)
		{
			return new EQF(key);
		}

		public static EQF JA(string key, params object[] args)
		{
			return new EQF(key) { FA = args };
		}

		public static EQF EA(string key, Func<string, string> parameters)
		{
			return new EQF(key) { IA = parameters };
		}

		public override string ToString()
		{
			return JQF.WF(this);
		}
	}
}
