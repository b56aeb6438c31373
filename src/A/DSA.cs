using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic.Base;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Base client data: building art per level, slot positions, the base sections hidden by fog
	/// and the visitors' animation frames.
	/// </summary>
	public sealed class DSA : ScriptableObject
	{
		[JXF("Id")]
		public BuildingIdToClientData I;

		[JXF("Id")]
		public SlotIdToClientData Z;

		[JXF("Type")]
		public SlotTypeToSprite KA;

		[JXF("Id")]
		public SectionIdToData AA;

		[JXF("State")]
		public LittlePersonStateToData FA;

		/// <summary>
		/// Every building and slot of the logic config must have client data.
		/// </summary>
		public void IA(VPF baseConfig)
		{
			foreach (string buildingId in baseConfig.Buildings.Keys)
			{
				XUF.OA(buildingId, I);
			}

			foreach (string slotId in baseConfig.Slots.Keys)
			{
				XUF.OA(slotId, Z);
			}
		}

		/// <summary>
		/// The art of an empty slot of that type.
		/// </summary>
		public Sprite JA(BuildingSlotType slotType)
		{
			return KA[slotType].Sprite;
		}

		[Serializable]
		public class BuildingIdToClientData : RXF<string, BuildingClientData>
		{
		}

		[Serializable]
		public class SlotIdToClientData : RXF<string, BuildingSlotClientData>
		{
		}

		[Serializable]
		public class SlotTypeToSprite : RXF<BuildingSlotType, SlotTypeClientData>
		{
		}

		[Serializable]
		public class SectionIdToData : RXF<string, BaseSectionData>
		{
		}

		[Serializable]
		public class LittlePersonStateToData : RXF<LittlePersonState, LittlePersonData>
		{
		}

		[Serializable]
		public class BuildingClientData
		{
			public string Id;

			/// <summary>
			/// One sprite per level, the first for level 1.
			/// </summary>
			public List<Sprite> LevelSprites;

			public Sprite ConstructInProgress;

			public Sprite UpgradeInProgress;

			public List<LSA> Decorations;

			/// <summary>
			/// Levels past the last sprite keep the last one.
			/// </summary>
			public Sprite I(int level)
			{
				return LevelSprites[Mathf.Clamp(level - 1, 0, LevelSprites.Count - 1)];
			}

			/// <summary>
			/// The decorations a building of that level shows.
			/// </summary>
			public IEnumerable<LSA> Z(int level)
			{
				return Decorations.Where(decoration => decoration.AA <= level);
			}
		}

		/// <summary>
		/// A decoration placed over a building from level AA on.
		/// </summary>
		[Serializable]
		public class LSA
		{
			public RectTransform I;

			public Vector3 Z;

			public Vector3 KA;

			public int AA;
		}

		[Serializable]
		public class BuildingSlotClientData
		{
			public string Id;

			public Vector3 Position;
		}

		[Serializable]
		public class SlotTypeClientData
		{
			public BuildingSlotType Type;

			public Sprite Sprite;
		}

		/// <summary>
		/// A part of the base under fog until the stronghold reaches StrongholdLevelRequirement.
		/// </summary>
		[Serializable]
		public class BaseSectionData
		{
			public string Id;

			public int StrongholdLevelRequirement;

			public Vector2 NextUnlockPosition;

			public List<Vector3> FogPoints;

			public List<Vector3> ExtrudedFogPoints;
		}

		[Serializable]
		public class LittlePersonData
		{
			public LittlePersonState State;

			public List<Sprite> Frames;
		}
	}
}
