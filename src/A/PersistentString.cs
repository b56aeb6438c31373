using UnityEngine;

namespace A
{
	/// <summary>
	/// A string kept in PlayerPrefs under a fixed key; setting null removes the key.
	/// </summary>
	public sealed class PersistentString
	{
		private readonly string _key;

		private readonly string _defaultValue;

		public PersistentString( string key, string defaultValue )
		{
			_key = key;
			_defaultValue = defaultValue;
		}

		public string Value
		{
			get
			{
				if ( !PlayerPrefs.HasKey( _key ) )
				{
					return _defaultValue;
				}
				return PlayerPrefs.GetString( _key );
			}
			set
			{
				if ( value == null )
				{
					PlayerPrefs.DeleteKey( _key );
				}
				else
				{
					PlayerPrefs.SetString( _key, value );
				}
				PlayerPrefs.Save();
			}
		}
	}
}
