using UnityEngine;

namespace A
{
	/// <summary>
	/// A switch kept in PlayerPrefs under its key.
	/// </summary>
	public sealed class MOF
	{
		private readonly string key;

		private readonly bool defaultValue;

		public MOF(string key, bool defaultValue)
		{
			this.key = key;
			this.defaultValue = defaultValue;
		}

		public bool AA
		{
			get
			{
				return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
			}
			set
			{
				PlayerPrefs.SetInt(key, value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}
	}
}
