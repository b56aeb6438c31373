using System;
using System.Collections;
using GameLogic.Battle;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Client data of the battle: how elements, characters, specials, status effects and
	/// backgrounds look. An id without client data gets an empty entry, which shows the shared
	/// missing-asset sprite.
	/// </summary>
	public sealed class VSA : ScriptableObject
	{
		[JXF("I")]
		[UsedImplicitly]
		public ElementToClientData I;

		[UsedImplicitly]
		public PortraitLibrary AA;

		[UsedImplicitly]
		public ArtLibrary FA;

		[JXF("Id")]
		[UsedImplicitly]
		public IdToSprite UA;

		[JXF("Id")]
		[UsedImplicitly]
		public IdToSprite TA;

		[JXF("Id")]
		[UsedImplicitly]
		public IdToSprite XA;

		[JXF("Id")]
		[UsedImplicitly]
		public HWA.EnemyIdToData OA;

		[UsedImplicitly]
		public FloatingTexts YA;

		[UsedImplicitly]
		[SerializeField]
		private BackgroundIdToData backgrounds;

		[UsedImplicitly]
		[SerializeField]
		private TextTypeToStyle textStyles;

		public PSA MA(string backgroundId)
		{
			return backgrounds[backgroundId];
		}

		public TextStyle KF(BattleTextType type)
		{
			return textStyles[type];
		}

		/// <summary>
		/// The board tile of an element; special tiles have their own sprites.
		/// </summary>
		public Sprite ZA(ElementType element, YVF.SpecialType special = YVF.SpecialType.None)
		{
			BSA data = I[element];
			switch (special)
			{
				case YVF.SpecialType.Match4:
					return data.Match4Tile;
				case YVF.SpecialType.Match5:
					return data.Match5Tile;
				default:
					return data.Tile;
			}
		}

		/// <summary>
		/// The portrait of a hero, or the shared missing-asset sprite.
		/// </summary>
		public Sprite NA(string id)
		{
			return AA.JA(id).CA();
		}

		/// <summary>
		/// Loads the characters' art that battles start with.
		/// </summary>
		public IEnumerator QA()
		{
			foreach (string id in FA.Keys)
			{
				yield return FA.EA(id);
			}
		}

		/// <summary>
		/// Gives every hero, troop, special, status effect and enemy of the logic config an entry,
		/// so lookups by id never miss.
		/// </summary>
		public void BA(BattleConfiguration battle, BattleConfiguration translations, Inventory inventory)
		{
			foreach (string id in battle.Heroes.Keys)
			{
				AA.JA(id);
			}
			foreach (string id in battle.Troops.Keys)
			{
				AddMissing(UA, id);
			}
			foreach (string id in battle.CharacterSpecials.Keys)
			{
				AddMissing(TA, id);
			}
			foreach (string id in battle.StatusEffects.Keys)
			{
				AddMissing(XA, id);
			}
			foreach (string id in battle.Enemies.Keys)
			{
				if (!OA.ContainsKey(id))
				{
					OA.Add(id, new HWA(id));
				}
			}
		}

		private static void AddMissing(IdToSprite entries, string id)
		{
			if (!entries.ContainsKey(id))
			{
				entries.Add(id, new SpriteData(id));
			}
		}

		[Serializable]
		public class ElementToClientData : RXF<ElementType, BSA>
		{
		}

		[Serializable]
		public class SpriteData
		{
			public string Id;
			public Sprite Image;

			public SpriteData(string id)
			{
				Id = id;
			}

			public Sprite I()
			{
				return Image == null ? HHA.AA() : Image;
			}
		}

		[Serializable]
		public class IdToSprite : RXF<string, SpriteData>
		{
			public IdToSprite() : base(new CWA())
			{
			}
		}

		/// <summary>
		/// Hero portraits by id, and portraits downloaded from a url.
		/// </summary>
		[Serializable]
		public class PortraitLibrary : RXF<string, VWA>
		{
			public PortraitLibrary() : base(new CWA())
			{
			}

			public VWA JA(string id)
			{
				VWA portrait;
				if (!TryGetValue(id, out portrait))
				{
					portrait = new VWA(id);
					Add(id, portrait);
				}
				return portrait;
			}

			/// <summary>
			/// Downloads a picture; a failed download gives an empty portrait.
			/// </summary>
			public IEnumerator EA(string url, Action<VWA> loaded)
			{
				VWA portrait = new VWA(url);
				using (WWW request = new WWW(url))
				{
					yield return request;
					if (string.IsNullOrEmpty(request.error))
					{
						Texture2D texture = request.texture;
						portrait.Z = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
					}
				}
				loaded(portrait);
			}
		}

		/// <summary>
		/// Character art by id; art not in the list is loaded from Resources/Characters.
		/// </summary>
		[Serializable]
		public class ArtLibrary : RXF<string, ZWA>
		{
			public ArtLibrary() : base(new CWA())
			{
			}

			public ZWA JA(string id)
			{
				ZWA art;
				if (!TryGetValue(id, out art))
				{
					art = new ZWA { Id = id, Z = Resources.Load<RectTransform>("Characters/" + id) };
					Add(id, art);
				}
				return art;
			}

			public IEnumerator EA(string id)
			{
				if (ContainsKey(id))
				{
					yield break;
				}
				ResourceRequest request = Resources.LoadAsync<RectTransform>("Characters/" + id);
				yield return request;
				if (!ContainsKey(id))
				{
					Add(id, new ZWA { Id = id, Z = request.asset as RectTransform });
				}
			}
		}

		[Serializable]
		public class BackgroundIdToData : RXF<string, PSA>
		{
			public BackgroundIdToData() : base(new CWA())
			{
			}
		}

		/// <summary>
		/// Look of one kind of floating battle text; the highlighted look replaces size, colour and
		/// outline.
		/// </summary>
		[Serializable]
		public class TextStyle
		{
			public BattleTextType Type;
			public TextSize Z;
			public Color KA;
			public Color AA;
			public Color CA;
			public float RA;
			public float HA;
			public float GA;
			public float YA;
			public TextSize EA;
			public Color IA;
			public Color JA;

			/// <summary>
			/// Pops in with a scale animation.
			/// </summary>
			public bool FA;
		}

		[Serializable]
		public class TextTypeToStyle : RXF<BattleTextType, TextStyle>
		{
		}

		[Serializable]
		public class FloatingTexts
		{
			public XKF YA;
		}
	}
}
