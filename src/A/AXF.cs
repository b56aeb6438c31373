using UnityEngine;

namespace A
{
	/// <summary>
	/// A text setting kept in PlayerPrefs under its key.
	/// </summary>
	public sealed class AXF
	{
		private readonly string key;

		private readonly string defaultValue;

		public AXF(string key, string defaultValue)
		{
			this.key = key;
			this.defaultValue = defaultValue;
		}

		public string AA
		{
			get
			{
				return PlayerPrefs.GetString(key, defaultValue);
			}
			set
			{
				PlayerPrefs.SetString(key, value);
				PlayerPrefs.Save();
			}
		}
	}
}
