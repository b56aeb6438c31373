/*
 * Fills a hero preview button. NFF sets the exclusive caption from the hero's origin, the hero's
 * name and an origin-specific preview icon, and it widens KE by rarity. The caption key is
 * "summon.exclusive." plus the origin name, lower-cased, with every digit removed. KE's width is
 * its sprite's natural width times the rarity.
 */
using System;
using System.Text.RegularExpressions;
using GameLogic;
using GameLogic.Characters;
using GameLogic.Shop;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
	public sealed class UEF : XHA
	{
		[SerializeField, UsedImplicitly]
		private Button SF;
		[SerializeField, UsedImplicitly]
		private Image EUA;
		[SerializeField, UsedImplicitly]
		private AYA PZ;
		[SerializeField, UsedImplicitly]
		private AYA IJ;
		[SerializeField, UsedImplicitly]
		private RectTransform KE;
		
		protected override Button Button
		{
			get
			{
				return SF;
			}
		}
		
		public void NFF(HeroConfig data)
		{
			PZ.VF(EQF.RA("summon.exclusive." + Regex.Replace(data.Origin.ToString().ToLower(), "[0-9]", string.Empty)));
			IJ.VF(EQF.RA(JQF.JJ(data.Id)));
			EUA.sprite = GetPreviewIcon(data.Origin);
			
			var natSize = KE.GetComponent<Image>().sprite.rect.size;
			KE.sizeDelta = Vector2.Scale(natSize, new Vector2(data.Rarity, 1f));
		}
		
		private Sprite GetPreviewIcon(EventId origin)
		{
			// Three origins map to specific preview icons. Any other origin, including
			// EventId.None, gets HHA.AA().
			switch (origin)
			{
			case EventId.MonthlyHeroJune2017:
				return HHA.FA(IconType.HeroPreviewHel);
			case EventId.MonthlyHeroJuly2017:
				return HHA.FA(IconType.HeroPreviewAthena);
			case EventId.MonthlyHeroAugust2017:
				return HHA.FA(IconType.HeroPreviewAres);
			}
			return HHA.AA();
		}
	}
}
