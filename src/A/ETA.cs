/*
 * Collects the shop's client-side presentation data in one Unity asset. It holds per-item and
 * per-bundle visuals in string-keyed maps, promo colors keyed by ElementType, lottery preview
 * placement, an ordered list of battle item ids, and a PWA<FTA> built with an OffersData folder
 * string. The item and bundle maps hand a CWA comparer to their RXF base, while the element and
 * lottery maps use the base's parameterless constructor. The entry sprite getters fall back to
 * HHA.AA() when nothing is assigned.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Map;
using GameLogicSupport.Json;
using UnityEngine;

namespace A
{
	public sealed class ETA : ScriptableObject
	{
		/// <summary>
		/// None is the first member, so it is the enum's default value and a new ShopItemClientData
		/// starts at None.
		/// </summary>
		public enum ShopItemLabel
		{
			None,
			BestValue,
			MostPopular
		}

		public string I;

		[JXF("Id")]
		public ItemIdToClientData Z;

		[JXF("Id")]
		public ItemToBundleData KA;

		public bool AA;

		/// <summary>
		/// Created once with the object and never reassigned; it is typed on FTA, the asset class
		/// in FTA.cs, and is given the folder string plus 1.
		/// </summary>
		public readonly PWA<FTA> EA = new PWA<FTA>("Configuration/OffersData/", 1);

		public List<OrderedShopBattleItem> FA;

		[JXF("Type")]
		public ElementToPromoData IA;

		[JXF("Id")]
		public LotteryItemToPreviewConfig JA;

		public void CA(ShopConfig configurationData)
		{
		}

		[Serializable]
		public class ItemIdToClientData : RXF<string, ShopItemClientData>
		{
            public ItemIdToClientData() : base((IEqualityComparer<string>)new CWA())
			{
			}
		}

		[Serializable]
		public class ItemToBundleData : RXF<string, ShopBundleItemClientData>
		{
            public ItemToBundleData() : base((IEqualityComparer<string>)new CWA())
			{
			}
		}

		[Serializable]
		public class ElementToPromoData : RXF<ElementType, ElementPromoData>
		{
		}

		[Serializable]
		public class LotteryItemToPreviewConfig : RXF<string, LotteryPreviewConfig>
		{
		}

		[Serializable]
		public class ShopItemClientData
		{
			public string Id;

			public Sprite Image;

			public ShopItemLabel LabelType;

			public Transform Prefab;

            public ShopItemClientData(string id)
            {
                Id = id;
            }

            /// <summary>
            /// Casting to UnityEngine.Object makes the check use Unity's overloaded ==, so both an
            /// unassigned and a destroyed sprite count as missing and HHA.AA() is returned instead.
            /// </summary>
            public Sprite I()
            {
                Sprite result;
                if ((UnityEngine.Object)Image == (UnityEngine.Object)null)
                {
                    result = HHA.AA();
                }
                else
                {
                    result = Image;
                }
                return result;
            }

            /// <summary>
            /// Returns Prefab unchanged, with no fallback, so the result can be null.
            /// </summary>
            public Transform Z()
            {
                return Prefab;
            }
        }

		[Serializable]
		public class ShopBundleItemClientData
		{
			public string Id;

			public Transform ArtPrefab;

			public Color TitleBarColor;

			public Color FillColor;

			public Color ListBackgroundColor;

			public Color GlowColor;

			public Color FrameColor;

			public Sprite ItemSprite;

			public ShopBundleItemClientData(string id)
			{
				Id = id;
			}
		}

		[Serializable]
		public class OrderedShopBattleItem
		{
			public string Id;
		}

		[Serializable]
		public class ElementPromoData
		{
			public ElementType Type;
			public Color BannerColor;
			public Color TintColor;
			public Color TitleColor;
			public Color PlainBackgroundColor;
		}

		[Serializable]
		public class LotteryPreviewConfig
		{
			public string Id;

			public float Scale;

			public Vector2 AnchoredPosition;
		}
	}
}
