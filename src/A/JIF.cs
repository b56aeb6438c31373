/*
 * Fills and animates the view used by IIF. DA, called by the owner before the object is enabled,
 * reads the hero and its config, fills the portrait, special, level and cost widgets, and builds
 * the sprite list. OnEnable hides panel Z, plays rewardsAnimation over those sprites and registers
 * NA through XA to show Z again, so LA reports whether Z is still hidden. QA and OnDisable both
 * call ILI on the animation.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Shop;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
	public sealed partial class JIF : MonoBehaviour
	{
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private XHA I;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private RectTransform Z;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private BJF KA;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private MyText AA;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private RIF FA;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private AYA IA;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private AYA JA;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private AYA EA;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private Image CA;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private Image RA;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private Image HA;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private AHA GA;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private List<GameObject> YA;
		[
			UsedImplicitlyAttribute,
			SerializeField
		]
		private BIF SA;
		private ElementType element;
		private List<Sprite> rewardSprites;
		private BIF rewardsAnimation;
		private IIF owner;
		
		public XHA XA {
			get { return I; }
		}
		
		public bool LA {
			get { return !Z.gameObject.activeInHierarchy; }
		}
		
		[UsedImplicitly]
		private void OnEnable ()
		{
			// owner must already be set by DA; the close callback is rewired on every enable.
			I.LF = owner.RJI;
			// Created once and reused across enables; SetParent with false keeps its local layout
			// rather than its world position.
			if (rewardsAnimation == null) {
				rewardsAnimation = UnityEngine.Object.Instantiate (SA);
				rewardsAnimation.transform.SetParent (base.transform, false);
			}
			Z.gameObject.SetActive (false);
			rewardsAnimation.FLI (GetComponent<RectTransform> ().position, KA.SA, rewardSprites, true, false).XA (NA);
		}
		
		[UsedImplicitly]
		private void OnDisable ()
		{
			rewardsAnimation.ILI ();
		}

		private void NA ()
		{
			Z.gameObject.SetActive (true);
		}
		
		public void QA ()
		{
			rewardsAnimation.ILI ();
		}
		
		public void DA (IIF dialog, string heroId, KNF requirement)
		{
			owner = dialog;
			HeroDefinition hero = owner.NNF.AF.YA (heroId);
			HeroConfig heroConfig = owner.MPA.PA.Battle.Heroes [hero.Id];
			Sprite portrait = owner.MPA.VA.AA.JA (heroConfig.Id).CA ();
			Color primaryColor = owner.MPA.VA.I [heroConfig.Element].KA;
			Color secondaryColor = owner.MPA.VA.I [heroConfig.Element].AA;
			KA.HA (new KEF {
				Z = EntityType.Hero,
				I = heroConfig.Id,
				KA = portrait,
				FA = primaryColor,
				IA = secondaryColor
			});
			// At or past the config's MaxLevel the special texts turn white and the HA badge
			// hides. Below it they are cyan and gray and HA shows.
			bool isMaxLevel = hero.SpecialLevel >= owner.MPA.PA.Battle.CharacterSpecials [heroConfig.SpecialId].MaxLevel;
			BSA elementStyle = owner.MPA.VA.I [heroConfig.Element];
			RA.color = elementStyle.JA;
			// Keeps the element colour but forces alpha to 0.75.
			RA.color = new Color (RA.color.r, RA.color.g, RA.color.b, 0.75f);
			CA.GetComponent<Image> ().sprite = owner.MPA.VA.TA [heroConfig.SpecialId].I ();
			HA.color = owner.MPA.VA.I [heroConfig.Element].AA;
			HA.gameObject.SetActive (!isMaxLevel);
			EA.KI (hero.SpecialLevel.ToString ());
			EA.PF = ((!isMaxLevel) ? TextColor.Cyan : TextColor.White);
			JA.PF = ((!isMaxLevel) ? TextColor.Gray : TextColor.White);
			JA.DF = ((!isMaxLevel) ? TextSize.Small : TextSize.Medium);
			IA.VF (EQF.RA (JQF.CJ (heroConfig.SpecialId)));
			if (isMaxLevel) {
				JA.VF (EQF.RA ("herolevelup.special.maxlevel"));
			} else {
				JA.VF (EQF.RA ("herolevelup.special.levelup"));
			}
			AMF characterLevelUp = owner.MPA.PA.CharacterLevelUp;
			// The level cap comes from the step before the current ascension level and the team
			// cost from the current one; at ascension level 2, steps 1 and 2 are read.
			IMF currentLevelInfo = characterLevelUp.KA (heroConfig.Rarity, hero.AscensionLevel - 1);
			int maxLevel = currentLevelInfo.MaxLevel;
			FA.RA (heroConfig, characterLevelUp, maxLevel, hero.Level, hero.AscensionLevel - 1, hero.AscensionLevel);
			IMF nextLevelInfo = characterLevelUp.KA (heroConfig.Rarity, hero.AscensionLevel);
			AA.YI (nextLevelInfo.TeamCost.ToString ());
			int ascensionsRequired = characterLevelUp.Z (heroConfig.Rarity);
			GA.WA = ascensionsRequired;
			// Lights the first AscensionLevel markers: at level 2, entries 0 and 1 are active and
			// any later ones hidden.
			for (int i = 0; i < YA.Count; i++) {
				YA [i].SetActive (i + 1 <= hero.AscensionLevel);
			}
			rewardSprites = new List<Sprite> ();
			// Food always comes first, then one sprite per item id in the requirement, in order.
			rewardSprites.Add (HHA.IA (ResourceType.Food));
			foreach (string itemId in requirement.Items) {
				rewardSprites.Add (owner.MPA.MA.I [itemId].I ());
			}
		}
	}
}
