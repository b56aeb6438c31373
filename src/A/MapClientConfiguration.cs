/*
 * Holds client map data: serialized province entries keyed by string, several layout lists, and
 * IA, the logic map that ClientConfiguration.ApplyConfig passes in through JA.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace A
{
	public sealed class MapClientConfiguration : ScriptableObject
	{
		public List<Vector2> I = new List<Vector2>();

		public List<Vector2> Z = new List<Vector2>();

		public List<int> KA = new List<int>();

		public float AA = 350f;

		#region ConfigProperties
		public MapConfiguration IA;
		#endregion

		/// <summary>
		/// Links the logic map once the game config has loaded.
		/// </summary>
		public void JA(MapConfiguration map)
		{
			IA = map;
		}

		#region Fields
		/// <summary>
		/// ProvinceData entries keyed by string; each entry's GetBounds indexes into a shared point
		/// list.
		/// </summary>
		[JXF("Id")]
		public ProvinceIdToData FA = new ProvinceIdToData();
		#endregion

		#region Nested
		[Serializable]
		public class ProvinceIdToData : RXF<string, ProvinceData>
		{
			public ProvinceIdToData() : base(new CWA())
			{
			}
		}
		#endregion
	}
}
