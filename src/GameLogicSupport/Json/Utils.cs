using System;
using System.Collections.Generic;

namespace GameLogicSupport.Json
{
	/// <summary>
	/// Type tag tables for polymorphic JSON: a message's tag is its class name.
	/// </summary>
	public static class Utils
	{
		public static string GetTypeTag( this Type type )
		{
			return type.Name;
		}

		public static Dictionary<object, Type> TypesByTag( Type[] types )
		{
			var table = new Dictionary<object, Type>();
			foreach ( Type type in types )
			{
				table.Add( type.GetTypeTag(), type );
			}
			return table;
		}

		public static Dictionary<object, Type> ToDictionary( this Type[] types )
		{
			return TypesByTag( types );
		}

		/// <summary>
		/// The items' own ToString forms, e.g. "[A, B]"; a null list throws.
		/// </summary>
		public static string ToDebugString<T>( this IEnumerable<T> items )
		{
			return "[" + string.Join( ", ", items ) + "]";
		}

		public static string AsCustomString<T>( this IEnumerable<T> items )
		{
			return items.ToDebugString();
		}

		public static void AssertNotNull( object value, string where )
		{
			if ( value == null )
			{
				throw new ArgumentNullException( where );
			}
		}
	}
}
