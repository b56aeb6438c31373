/*
 * Maps string keys to mission icon entries, each of which falls back to HHA.AA() when its Image is
 * unassigned.
 */
using System;
using UnityEngine;

namespace A
{
	public sealed class MissionClientConfiguration : ScriptableObject
	{
		[JXF("Id")]
		public MissionClientConfiguration.IdToMissionIcon I;

		#region Nested
		[Serializable]
		public class IdToMissionIcon : RXF<string, MissionIconData>
		{
			/// <summary>
			/// The parameterless constructor supplies a new CWA to the RXF base.
			/// </summary>
			public IdToMissionIcon() : base(new CWA())
			{
			}
		}

		[Serializable]
		public class MissionIconData
		{
			#region Fields
			public string Id;

			public Sprite Image;
			#endregion

			#region Public--Methods
			public Sprite GetImage()
			{
				return this.Image == null ? HHA.AA() : this.Image;
			}
			#endregion

			#region Constructors
			public MissionIconData(string id)
			{
				this.Id = id;
			}
			#endregion
		}
		#endregion
	}
}
