using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GameLogic.Base;
using UnityEngine;

namespace A
{
	public sealed class BaseConfigurationData : ScriptableObject {
		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class BuildingIdToClientData : RXF<string, BuildingClientData> {
			public BuildingIdToClientData() : base(new CWA()) { }
		}

		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class BuildingSlotIdToClientData : RXF<string, BuildingSlotClientData> {
			public BuildingSlotIdToClientData() : base(new CWA()) { }
		}

		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class BaseSectionIdToData : RXF<string, BaseSectionData> {
			public BaseSectionIdToData() : base(new CWA()) { }
		}

		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class LittlePersonStateToData : RXF<LittlePersonState, LittlePersonStateData> {
			public LittlePersonStateToData() : base(new LittlePersonStateComparer()) { }
		}

		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class BuildingClientData {
			public string Id;
			public int[] LevelsForSprites;
			public Sprite[] Sprites;
			public BuildingAnimationData[] ExtraAnimations;
			public Sprite ConstructInProgress;
			public Sprite UpgradeInProgress;

			public BuildingClientData(string id) {
				Id = id;
			}

			/// <summary>
			/// Returns the sprite before the first threshold above the level. With LevelsForSprites
			/// = {1, 5, 10}, level 7 stops at i = 2 and returns Sprites[1]. Level 0 stops at i = 0
			/// and is clamped to Sprites[0], and level 12 passes every threshold and gets the last
			/// sprite.
			/// </summary>
			public Sprite I(int level) {
				var count = LevelsForSprites.Length;
				
				for (int i = 0; i < count; i++) {
					if (level < LevelsForSprites[i]) {
						return Sprites[Mathf.Max(i - 1, 0)];
					}
				}

				return Sprites[Sprites.Length - 1];
			}

			/// <summary>
			/// Builds one BuildingAnimation for each extra animation whose MinBuildingLevel the
			/// level has reached, choosing its scale and position with the same level index that
			/// picks the sprite.
			/// </summary>
			public List<BuildingAnimation> Z(int level) {
				var indexLocationForLevels = GetIndexForLevel(level);
				var realAnimations         = new List<BuildingAnimation>();

				foreach (var anim in ExtraAnimations) {
					if (level < anim.MinBuildingLevel) {
						continue;
					}

					// Each array is clamped to its own last entry, so a shorter array keeps
					// reusing its final value: level index 2 with a single LocalScales entry reads
					// LocalScales[0].
					var indexScales    = Math.Min(indexLocationForLevels, anim.LocalScales.Length - 1);
					var indexPositions = Math.Min(indexLocationForLevels, anim.Positions.Length - 1);

					// The Vector2 scale is cast to Vector3, which leaves z at 0.
					realAnimations.Add(
							new BuildingAnimation {
								I = anim.Prefab,
								Z = (Vector3) anim.LocalScales[indexScales],
								KA = anim.Positions[indexPositions]
							}
					);
				}

				return realAnimations;
			}

			/// <summary>
			/// Runs the same threshold scan as I, but when no threshold exceeds the level it
			/// returns the last index of LevelsForSprites.
			/// </summary>
			int GetIndexForLevel(int level) {
				var count = LevelsForSprites.Length;

				for (int i = 0; i < count; i++) {
					if (level < LevelsForSprites[i]) {
						return Mathf.Max(i - 1, 0);
					}
				}

				return count - 1;
			}
		}

		[Serializable]
		public class BuildingAnimationData {
			public RectTransform Prefab;
			public int           MinBuildingLevel;
			public Vector2[]     LocalScales;
			public Vector2[]     Positions;
		}

		public sealed class BuildingAnimation {
			public RectTransform I;
			public Vector3       Z;
			public Vector2       KA;
		}

		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class BuildingSlotClientData {
			public string  Id;
			public Vector3 Position;

			public BuildingSlotClientData(string id) {
				Id = id;
			}
		}
		
		[Serializable]
		public class SlotTypesData {
			public BuildingSlotType Type;
			public Sprite Sprite;
		}

		[Serializable]
		public class BaseSectionData {
			public string        Id;
			public int           StrongholdLevelRequirement;
			public Vector2       NextUnlockPosition;

			public List<Vector3> Points;
			
			public List<Vector3> FogPoints;
			
			public List<Vector3> ExtrudedFogPoints;
			
			/// <summary>
			/// Only Points gets a new empty list here; the two fog lists are not initialised by
			/// this constructor.
			/// </summary>
			public BaseSectionData(string id, int strongholdLevelRequirement) {
				Id = id;
				StrongholdLevelRequirement = strongholdLevelRequirement;
				Points = new List<Vector3>();
			}
		}

		[Serializable]
		public class LittlePersonStateData {
			public LittlePersonState State;
			public List<Sprite> Frames;
		}

		[JXF("Id")] public BuildingIdToClientData           I;
		[JXF("Id")]
		public BuildingSlotIdToClientData       Z;
		[JXF("Id")] public BaseSectionIdToData              AA;
		[JXF("State")] public LittlePersonStateToData       FA;

		[SerializeField] private List<SlotTypesData> slotTypeData = new List<SlotTypesData>();
		
		public void IA(VPF staticConfig) {
			
		}

		/// <summary>
		/// Searches slotTypeData in order, so the first entry with a matching Type wins, and
		/// returns null when no entry matches.
		/// </summary>
		public Sprite JA(BuildingSlotType buildingSlotType) {
			var found = slotTypeData.FirstOrDefault(it => it.Type == buildingSlotType);
			return found?.Sprite;
		}
	}

	/// <summary>
	/// Compares LittlePersonState values directly and hashes them by their integer value, for the
	/// state-keyed dictionary above.
	/// </summary>
	public sealed class LittlePersonStateComparer : IEqualityComparer<LittlePersonState> {
		public bool Equals(LittlePersonState x, LittlePersonState y) => x == y;

		public int GetHashCode(LittlePersonState type) => (int) type;
	}
}
