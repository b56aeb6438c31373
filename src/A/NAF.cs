/*
 * Drives the battle-results screen for PvE stage battles (OE) and quest battles (XE). On victory
 * it fills the resource counters and sliders, splits the rewards into an item list (AF) and a
 * hero/troop list (FF), and prepares an optional level-up panel; on defeat it shows a heal offer
 * and the amounts in the result's defeat fields. OE or XE stores the controller, result, level-up
 * data and progress in fields that OnEnable, AnimateRewards and ShowLevelUp read later, so one of
 * them must run before the object is enabled. QE then starts the reward animations, which are all
 * tagged with one TaskTag so that Skip and Close can cancel them as a group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Items;
using GameLogic.Quests;
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;

namespace A
{
	public sealed class NAF : AFF
	{
		[UsedImplicitly, SerializeField]
		private MyText I;
		[SerializeField, UsedImplicitly]
		private AYA Z;
		[SerializeField, UsedImplicitly]
		private AYA KA;
		[SerializeField, UsedImplicitly]
		private AYA AA;
		[SerializeField, UsedImplicitly]
		private AYA FA;
		[SerializeField, UsedImplicitly]
		private AYA IA;
		[SerializeField, UsedImplicitly]
		private XHA JA;
		[SerializeField, UsedImplicitly]
		private XHA EA;
		[SerializeField, UsedImplicitly]
		private XHA CA;
		[SerializeField, UsedImplicitly]
		private XHA RA;
		[SerializeField, UsedImplicitly]
		private ZHA HA;
		[SerializeField, UsedImplicitly]
		private XHA GA;
		[SerializeField, UsedImplicitly]
		private GameObject YA;
		[SerializeField, UsedImplicitly]
		private GameObject SA;
		[SerializeField, UsedImplicitly]
		private GameObject WA;
		[SerializeField, UsedImplicitly]
		private YGA TA;
		[SerializeField, UsedImplicitly]
		private YGA UA;
		[SerializeField, UsedImplicitly]
		private YGA OA;
		[SerializeField, UsedImplicitly]
		private YGA XA;
		[SerializeField, UsedImplicitly]
		private Slider LA;
		[SerializeField, UsedImplicitly]
		private Slider QA;
		[SerializeField, UsedImplicitly]
		private Slider DA;
		[SerializeField, UsedImplicitly]
		private Slider NA;
		[SerializeField, UsedImplicitly]
		private GameObject PA;
		[SerializeField, UsedImplicitly]
		private GameObject ZA;
		[SerializeField, UsedImplicitly]
		private GameObject VA;
		[SerializeField, UsedImplicitly]
		private GameObject BA;
		[SerializeField, UsedImplicitly]
		private GameObject MA;
		[SerializeField, UsedImplicitly]
		private Image KF;
		[SerializeField, UsedImplicitly]
		private ZRA AF;
		[SerializeField, UsedImplicitly]
		private ZRA FF;
		[SerializeField, UsedImplicitly]
		private YGA IF;
		[SerializeField, UsedImplicitly]
		private YGA JF;
		[SerializeField, UsedImplicitly]
		private YGA EF;
		[SerializeField, UsedImplicitly]
		private YGA CF;
		[SerializeField, UsedImplicitly]
		private AYA RF;
		[SerializeField, UsedImplicitly, Header("LevelUp")]
		private AYA HF;
		[SerializeField, UsedImplicitly]
		private AYA GF;
		[SerializeField, UsedImplicitly]
		private MyText YF;
		[SerializeField, UsedImplicitly]
		private AYA SF;
		[SerializeField, UsedImplicitly]
		private MyText WF;
		[SerializeField, UsedImplicitly]
		private AYA TF;
		[SerializeField, UsedImplicitly]
		private MyText UF;
		[SerializeField, UsedImplicitly]
		private AYA OF;
		[SerializeField, UsedImplicitly]
		private AYA XF;
		[SerializeField, UsedImplicitly]
		private XHA LF;
		[SerializeField, UsedImplicitly]
		private XHA QF;
		[SerializeField, UsedImplicitly]
		private XHA DF;
		[SerializeField, UsedImplicitly]
		private XHA NF;
		[SerializeField, UsedImplicitly]
		private XHA PF;
		[SerializeField, UsedImplicitly]
		private GameObject ZF;
		[SerializeField, UsedImplicitly]
		private GameObject VF;
		[SerializeField, UsedImplicitly]
		private GameObject BF;
		[SerializeField, UsedImplicitly]
		private GameObject MF;
		[SerializeField, UsedImplicitly]
		private GameObject KI;
		[SerializeField, UsedImplicitly]
		private AYA AI;
		/// <summary>
		/// Sound groups: FI plays when the level-up panel opens, II with the XP counter animation,
		/// and JI with both the food and iron counter animations.
		/// </summary>
		[SerializeField, Header("Sounds"), UsedImplicitly, SoundGroup]
		private string FI;
		[SerializeField, UsedImplicitly, SoundGroup]
		private string II;
		[SerializeField, UsedImplicitly, SoundGroup]
		private string JI;
		/// <summary>
		/// Evaluated in AnimateLevelUpValue over the 0.3 s tween to give the scale of each changed
		/// level-up value.
		/// </summary>
		[SerializeField, UsedImplicitly, Header("Animations")]
		private AnimationCurve EI;
		/// <summary>
		/// Set by OE or XE and read by OnEnable, so it must be assigned before the object is
		/// enabled.
		/// </summary>
		private OAF controller;
		private AEI levelUpData;
		private VZF battleResult;
		private PAF progressData;
		/// <summary>
		/// Counts of the entity lists handed to AF and FF; a count of zero turns on the matching
		/// placeholder object (BA or MA).
		/// </summary>
		private int itemRewardCount;
		private int heroRewardCount;
		/// <summary>
		/// Every coroutine started through MXF.Z in this class carries this tag, which is what
		/// TaskManager.WA and TaskManager.GA are given in the skip and close handlers.
		/// </summary>
		private readonly TaskTag animationGroup = new TaskTag("BattleResultsAnimation");

		/// <summary>
		/// Exposes JA, the button whose callback OnEnable sets to OnContinueClicked.
		/// </summary>
		public XHA CE
		{
			get
			{
				return this.JA;
			}
		}

		/// <summary>
		/// True while either the item list (AF) or the hero list (FF) reports AnimatingRewards; AF
		/// is checked first.
		/// </summary>
		public bool RE
		{
			get
			{
				if (!this.AF.AnimatingRewards)
					return this.FF.AnimatingRewards;
				return true;
			}
		}

		/// <summary>
		/// Runs on every enable: it rebinds all button callbacks, and three of them go straight to
		/// the controller. The skip button is shown again each time.
		/// </summary>
		[UsedImplicitly]
		private void OnEnable()
		{
			this.HA.LF = this.controller.HTI;
			this.CA.LF = new Action(OnCloseClicked);
			this.JA.LF = new Action(OnContinueClicked);
			this.EA.LF = this.controller.GTI;
			this.RA.LF = this.controller.RTI;
			this.GA.LF = OnSkipClicked;
			SetSkipButtonVisible(true);
		}

		private void SetSkipButtonVisible(bool visible)
		{
			this.GA.gameObject.SetActive(visible);
		}

		/// <summary>
		/// The first Continue after a victory that gained a level opens the level-up panel instead
		/// of leaving; with no level-up data it hands control to controller.RTI.
		/// </summary>
		private void OnContinueClicked()
		{
			if (this.levelUpData != null)
				ShowLevelUp();
			else
				this.controller.RTI();
		}

		/// <summary>
		/// If tasks in the animation group are running they are stopped and both reward lists get
		/// TFF; the skip button is hidden in either case.
		/// </summary>
		private void OnSkipClicked()
		{
			if (TaskManager.WA(this.animationGroup))
			{
				TaskManager.GA(this.animationGroup);
				this.AF.TFF();
				this.FF.TFF();
			}
			SetSkipButtonVisible(false);
		}

		/// <summary>
		/// A press while tagged animations run only stops them; a later press, with nothing
		/// running, calls controller.RTI.
		/// </summary>
		private void OnCloseClicked()
		{
			if (TaskManager.WA(this.animationGroup))
				TaskManager.GA(this.animationGroup);
			else
				this.controller.RTI();
		}

		/// <summary>
		/// Prices a revive of healCount heroes from the shop config and colours the price by
		/// affordability, e.g. gems 40 against a cost of 50 gives NotAvailable, and 50 against 50
		/// gives ResourceAvailable. ShowHealOffer calls it with the player's current gem count.
		/// </summary>
		public void WE(int gems, int healCount)
		{
			int healCost = this.controller.FTI.Shop.GetReviveHeroesPrice(healCount);
			var gemColor = gems < healCost ? TextColor.NotAvailable : TextColor.ResourceAvailable;

			this.HA.IIF(new object[] { "battleresults.defeat.fight", HHA.FA(IconType.Gems), gemColor, CQF.Z(healCost.ToString("D")) });
		}

		/// <summary>
		/// With a free heal the RA button is hidden and the fight button text has no price;
		/// otherwise RA stays visible and WE adds the gem cost.
		/// </summary>
		private void ShowHealOffer(bool freeHeal, int healCount)
		{
			this.RA.gameObject.SetActive(!freeHeal);
			this.RF.VF(EQF.RA(freeHeal ? "battleresults.defeat.freeheal" : "battleresults.defeat.heal"));

			if (freeHeal)
				this.HA.IIF(new object[] { "battleresults.defeat.fight" });
			else
				WE(this.controller.NNF.Gems, healCount);
		}

		/// <summary>
		/// Swaps the header and victory content for the level-up panel (WA), then starts one tween
		/// for each stat whose config value changed. The start delays step by 0.2 s over the
		/// changed stats only: if energy is unchanged but roster cap and team cost both changed,
		/// the roster value starts at 0.8 s and team cost at 1.0 s.
		/// </summary>
		private void ShowLevelUp()
		{
			this.I.gameObject.SetActive(false);
			this.Z.gameObject.SetActive(false);
			this.HF.VF("battleresults.levelup.subtitle", "[#!]" + this.levelUpData.XA + "[#]");
			this.WA.SetActive(true);
			this.YA.SetActive(false);
			this.KA.transform.parent.gameObject.SetActive(false);
			this.FA.transform.parent.gameObject.SetActive(false);

			// The two flags pick the extra rows to show and choose the plural or singular
			// "recovered" text; either one being true selects the plural key.
			bool maxEnergyRecovered = this.controller.NNF.VA.RA;
			bool heroCapRecovered = this.controller.JZF;

			this.MF.SetActive(maxEnergyRecovered);
			this.KI.SetActive(heroCapRecovered);

			this.AI.VF(EQF.RA(maxEnergyRecovered || heroCapRecovered ? "battleresults.levelup.energiesrecovered" : "battleresults.levelup.energyrecovered"));

			MasterAudio.PlaySoundAndForget(FI);

			// LA holds the config of the previous level and QA the new one, as in OE and XE, where
			// LA fills the old-value labels and QA the new ones.
			XpLevelConfig oldResources = this.levelUpData.LA;
			XpLevelConfig newResources = this.levelUpData.QA;

			float delay = 0.8f;

			if (oldResources.MaximumPveEnergy != newResources.MaximumPveEnergy)
			{
				MXF.Z(this, AnimateLevelUpValue(YF, delay), new TaskTag[] { animationGroup });
				delay += 0.2f;
			}

			if (oldResources.HeroRosterCap != newResources.HeroRosterCap)
			{
				MXF.Z(this, AnimateLevelUpValue(WF, delay), new TaskTag[] { animationGroup });
				delay += 0.2f;
			}

			// Team cost is the last stat checked, so the delay is not advanced after it.
			if (oldResources.MaximumTeamCost != newResources.MaximumTeamCost)
			{
				MXF.Z(this, AnimateLevelUpValue(UF, delay), new TaskTag[] { animationGroup });
			}
		}

		/// <summary>
		/// Sets up the results for a PvE stage battle. A victory fills the counters, reward lists
		/// and, if levelUp is given, the level-up panel, then returns early. A defeat shows the
		/// heal offer and the lost resources instead.
		/// </summary>
		public void OE(OAF resultsController, BZF result, AEI levelUp, int rosterCap, PAF progress, int healCount)
		{
			this.controller = resultsController;
			this.levelUpData = levelUp;
			this.battleResult = result;
			this.progressData = progress;
			this.KA.transform.parent.gameObject.SetActive(result.Z);
			this.FA.transform.parent.gameObject.SetActive(false);
			this.Z.gameObject.SetActive(!result.Z);
			this.I.gameObject.SetActive(true);

			this.I.VF(result.Z ? "battleresults.pvevictory.title" : "battleresults.defeat.title");
			if (result.Z)
			{
				// Province and stage indices are zero-based, so one is added for display, e.g.
				// province index 2 and stage index 0 show as 3 and 1.
				this.KA.BF("battleresults.pvevictory.province", new object[] { this.controller.FTI.Map.Provinces.GetIndex(result.I.ProvinceId) + 1 });
				this.AA.BF("battleresults.pvevictory.stage", new object[] { result.I.Index + 1 });
			}
			else
			{
				this.Z.VF(EQF.RA("battleresults.defeat.subtitle"));
			}

			this.YA.SetActive(result.Z);
			this.SA.SetActive(!result.Z);
			this.WA.SetActive(false);
			this.EA.gameObject.SetActive(true);

			if (result.Z)
			{
				this.KF.sprite = this.controller.YTI(result.I);
			
				RZF gameResources = this.controller.NNF.VA;

				// Counters start at zero; AnimateRewards later runs ZC on each counter with the
				// gained amount.
				this.XA.BEF(ResourceType.Xp, 0);
				this.XA.LF = delegate { this.controller.QHF(EQF.RA("resources.name.xp"), EQF.RA("resources.description.xp"), this.XA.GetComponent<RectTransform>(), 0); };

				// The XP slider is given no counter or extra object, unlike the food, iron and
				// recruit sliders, which pass their counter and a GameObject.
				this.MC(this.NA, progress.I, progress.Z, null, null);

				this.TA.BEF(ResourceType.Food, 0);
				this.TA.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Food)), EQF.RA(JQF.IJ(ResourceType.Food)), this.TA.GetComponent<RectTransform>(), 0); };

				int gameResourcesFood = gameResources.XA(ResourceType.Food);
				this.MC(this.LA, progress.KA, gameResourcesFood, this.TA, this.PA);

				this.UA.BEF(ResourceType.Iron, 0);
				this.UA.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Iron)), EQF.RA(JQF.IJ(ResourceType.Iron)), this.UA.GetComponent<RectTransform>(), 0); };

				int gameResourcesIron = gameResources.XA(ResourceType.Iron);
				this.MC(this.QA, progress.AA, gameResourcesIron, this.UA, this.ZA);

				this.OA.BEF(ResourceType.Recruits, 0);
				this.OA.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Recruits)), EQF.RA(JQF.IJ(ResourceType.Recruits)), this.OA.GetComponent<RectTransform>(), 0); };

				int gameResourcesRecruits = gameResources.XA(ResourceType.Recruits);
				this.MC(this.DA, progress.FA, gameResourcesRecruits, this.OA, this.VA);

				// Folds duplicate item ids into counts, e.g. ["a","b","a"] becomes a:2, b:1;
				// TryGetValue leaves count at 0 for a new id.
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				foreach (string id in result.SA)
				{
					int count;
					dictionary.TryGetValue(id, out count);
					dictionary[id] = count + 1;
				}
				List<CatalogueEntity> list = THA.UA(dictionary.Select((KeyValuePair<string, int> pair) => new CatalogueEntity
				{
					Amount = pair.Value, 
					Id = pair.Key, 
					Type = EntityType.Item
				}));
				// Heroes and troops both go to the FF list with Amount -1; only item entities
				// carry a real amount.
				List<CatalogueEntity> heroList = result.WA.Select((string heroId) => new CatalogueEntity
				{
					Amount = -1, 
					Id = heroId, 
					Type = EntityType.Hero
				}).ToList();
				heroList.AddRange(result.TA.Select((string troopId) => new CatalogueEntity
				{
					Amount = -1, 
					Id = troopId, 
					Type = EntityType.Troop
				}));
				this.itemRewardCount = list.Count;
				this.heroRewardCount = heroList.Count;
				
				this.AF.HFF(list);
				this.FF.HFF(heroList);
				this.BA.SetActive(this.itemRewardCount == 0);
				this.MA.SetActive(this.heroRewardCount == 0);
				// Without a level-up, the level-up labels and rows keep whatever they held before.
				if (levelUp == null)
					return;

				XpLevelConfig oldResources = levelUp.LA;
				XpLevelConfig newResources = levelUp.QA;
				// Rebases the shown roster caps on the rosterCap argument while keeping the config
				// difference: with rosterCap 25, new config cap 20 and old cap 15, the offset is 5
				// and the panel shows 20 then 25.
				int rosterCapOffset = rosterCap - newResources.HeroRosterCap;
				this.GF.KI(oldResources.MaximumPveEnergy.ToString());
				this.YF.YI(newResources.MaximumPveEnergy.ToString());
				this.TF.KI(oldResources.MaximumTeamCost.ToString());
				this.UF.YI(newResources.MaximumTeamCost.ToString());
				this.SF.KI((oldResources.HeroRosterCap + rosterCapOffset).ToString());
				this.WF.YI((newResources.HeroRosterCap + rosterCapOffset).ToString());
				// Resets colour and scale of the new-value labels to white and 0.8;
				// AnimateLevelUpValue later scales them by the curve and lerps their colour away
				// from white.
				this.YF.color = Color.white;
				this.WF.color = Color.white;
				this.UF.color = Color.white;
				this.YF.transform.localScale = Vector3.one * 0.8f;
				this.WF.transform.localScale = Vector3.one * 0.8f;
				this.UF.transform.localScale = Vector3.one * 0.8f;
				this.OF.VF("common.amount", newResources.GemReward);
				// Collects the ids of every inventory item config of type LotteryToken, then sums
				// the new level's item rewards whose id is among them, e.g. rewards token_a:2,
				// sword:1, token_b:3 give 5.
				List<string> lotteryTokenIds = this.controller.FTI.Inventory.Items.Values.ToList().FindAll((ItemConfig item) => item.ItemType == ItemType.LotteryToken).ConvertAll((ItemConfig item) => item.Id);
				int lotteryTokenReward = newResources.ItemsReward.Where((ItemRewardConfig reward) => lotteryTokenIds.Contains(reward.ItemId)).Select((ItemRewardConfig reward) => reward.Amount).Sum();
				this.XF.VF("common.amount", lotteryTokenReward);

				// A row is visible only when its value changed, the same conditions ShowLevelUp
				// uses to start each tween.
				this.ZF.SetActive(oldResources.MaximumPveEnergy != newResources.MaximumPveEnergy);
				this.VF.SetActive(oldResources.HeroRosterCap != newResources.HeroRosterCap);
				this.BF.SetActive(oldResources.MaximumTeamCost != newResources.MaximumTeamCost);
				// Each level-up icon opens a tooltip through controller.QHF anchored to its own
				// RectTransform.
				this.LF.LF = delegate { this.controller.QHF(EQF.RA("resources.name.pveenergy"), EQF.RA("resources.description.pveenergy"), this.LF.GetComponent<RectTransform>(), 0); };
				this.QF.LF = delegate { this.controller.QHF(EQF.RA("herocap.name"), EQF.RA("herocap.description"), this.QF.GetComponent<RectTransform>(), 0); };
				this.DF.LF = delegate { this.controller.QHF(EQF.RA("teamedit.cost"), EQF.RA("teamcost.description"), this.DF.GetComponent<RectTransform>(), 0); };
				this.NF.LF = delegate { this.controller.QHF(EQF.RA("resources.name.gems"), EQF.RA("resources.description.gems"), this.NF.GetComponent<RectTransform>(), 0); };
				this.PF.LF = delegate { this.controller.QHF(EQF.RA("items.name.lottery_basic"), EQF.RA("items.description.lottery_basic"), this.PF.GetComponent<RectTransform>(), 0); };
				return;
			}
			// Defeat path: controller.ITI decides whether the heal is free, and the four counters
			// show the result's food, iron, recruits and battle chests amounts directly.
			ShowHealOffer(this.controller.ITI, healCount);
			this.IF.BEF(ResourceType.Food, result.KA);
			this.IF.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Food)), EQF.RA(JQF.IJ(ResourceType.Food)), this.IF.GetComponent<RectTransform>(), 0); };
			this.JF.BEF(ResourceType.Iron, result.AA);
			this.JF.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Iron)), EQF.RA(JQF.IJ(ResourceType.Iron)), this.JF.GetComponent<RectTransform>(), 0); };
			this.EF.BEF(ResourceType.Recruits, result.HA);
			this.EF.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Recruits)), EQF.RA(JQF.IJ(ResourceType.Recruits)), this.EF.GetComponent<RectTransform>(), 0); };
			this.CF.BEF(ResourceType.BattleChests, result.YA);
			this.CF.LF = delegate
			{
				this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.BattleChests)), EQF.RA(JQF.IJ(ResourceType.BattleChests)), this.CF.GetComponent<RectTransform>(), 0);
			};
		}

		/// <summary>
		/// Quest-battle counterpart of OE. It differs in the header (quest line name and difficulty
		/// instead of province and stage), the stage image source (STI), showing EA only on defeat,
		/// adding a gem entity to the item list, and having no troop list.
		/// </summary>
		public void XE(OAF resultsController, AVF result, AEI levelUp, int rosterCap, PAF progress, int healCount)
		{
			this.controller = resultsController;
			this.levelUpData = levelUp;
			this.battleResult = result;
			this.progressData = progress;
			this.KA.transform.parent.gameObject.SetActive(false);
			this.FA.transform.parent.gameObject.SetActive(result.Z);
			this.Z.gameObject.SetActive(!result.Z);
			this.I.gameObject.SetActive(true);

			this.I.VF(result.Z ? "battleresults.pvevictory.title" : "battleresults.defeat.title");

			if (result.Z)
			{
				// The quest line id is derived from the stage and then looked up in the quest
				// config's QuestLines collection.
				string questLineId = QuestConfig.AA(result.I);
				QuestLineConfig questLine = this.controller.FTI.Quests.QuestLines[questLineId];
				this.FA.VF(EQF.RA(JQF.FE(questLineId)));
				int stageNumber = result.I.Index + 1;
				EQF subtitle = EQF.RA(string.Empty);
						
				// When questLine.KA is set, the subtitle joins the seasonal difficulty text and
				// the level label with " - ". Otherwise it is a "quests.difficulty." key:
				// recurring rare and uncommon lines add one, so stage index 1 (stageNumber 2)
				// gives "quests.difficulty.3", while other types give "quests.difficulty.2".
				if (questLine.KA)
				{
					var bossQuestText = JQF.WF(GetSeasonalDifficultyKey(questLine));
					var questText = JQF.WF("level.label", stageNumber);
					subtitle = JQF.ZA(bossQuestText + " - " + questText);
				}
				else
				{
					QuestLineType type = this.controller.CTI(questLineId).Type;
					string prefix = "quests.difficulty.";
					int difficulty = ((type == QuestLineType.RecurringRare || type == QuestLineType.RecurringUncommon) ? (stageNumber + 1) : stageNumber);
					subtitle = new EQF(prefix + difficulty);
				}
				this.IA.VF(subtitle);
			}
			else
			{
				this.Z.VF(EQF.RA("battleresults.defeat.subtitle"));
			}
			this.YA.SetActive(result.Z);
			this.SA.SetActive(!result.Z);
			this.WA.SetActive(false);
			this.EA.gameObject.SetActive(!result.Z);

			if (result.Z)
			{
				this.KF.sprite = this.controller.STI(result.I);

				RZF gameResources = this.controller.NNF.VA;
				this.XA.BEF(ResourceType.Xp, 0);
				this.XA.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Xp)), EQF.RA(JQF.IJ(ResourceType.Xp)), this.XA.GetComponent<RectTransform>(), 0); };
				this.MC(this.NA, progress.I, progress.Z, null, null);

				this.TA.BEF(ResourceType.Food, 0);
				this.TA.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Food)), EQF.RA(JQF.IJ(ResourceType.Food)), this.TA.GetComponent<RectTransform>(), 0); };
				int gameResourcesFood = gameResources.XA(ResourceType.Food);
				this.MC(this.LA, progress.KA, gameResourcesFood, this.TA, this.PA);

				this.UA.BEF(ResourceType.Iron, 0);
				this.UA.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Iron)), EQF.RA(JQF.IJ(ResourceType.Iron)), this.UA.GetComponent<RectTransform>(), 0); };
				int gameResourcesIron = gameResources.XA(ResourceType.Iron);
				this.MC(this.QA, progress.AA, gameResourcesIron, this.UA, this.ZA);

				this.OA.BEF(ResourceType.Recruits, 0);
				this.OA.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Recruits)), EQF.RA(JQF.IJ(ResourceType.Recruits)), this.OA.GetComponent<RectTransform>(), 0); };
				int gameResourcesRecruits = gameResources.XA(ResourceType.Recruits);
				this.MC(this.DA, progress.FA, gameResourcesRecruits, this.OA, this.VA);

				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				foreach (string id in result.SA)
				{
					int count;
					dictionary.TryGetValue(id, out count);
					dictionary[id] = count + 1;
				}
				List<CatalogueEntity> list = THA.UA(dictionary.Select((KeyValuePair<string, int> pair) => new CatalogueEntity
				{
					Amount = pair.Value, 
					Id = pair.Key, 
					Type = EntityType.Item
				}));

				List<CatalogueEntity> heroList = result.WA.Select((string heroId) => new CatalogueEntity
				{
					Amount = -1,
					Id = heroId,
					Type = EntityType.Hero
				}).ToList();
				// Gems are added only when positive and carry no Id; they count toward
				// itemRewardCount, so a gem-only victory keeps BA hidden.
				if (result.VA > 0)
					list.Add(new CatalogueEntity
					{
						Amount = result.VA,
						Type = EntityType.Gem
					});

				this.itemRewardCount = list.Count;
				this.heroRewardCount = heroList.Count;
				
				this.AF.HFF(list);
				this.FF.HFF(heroList);
				this.BA.SetActive(this.itemRewardCount == 0);
				this.MA.SetActive(this.heroRewardCount == 0);
				if (levelUp == null)
					return;
				XpLevelConfig oldResources = levelUp.LA;
				XpLevelConfig newResources = levelUp.QA;
				int rosterCapOffset = rosterCap - newResources.HeroRosterCap;
				this.GF.KI(oldResources.MaximumPveEnergy.ToString());
				this.YF.YI(newResources.MaximumPveEnergy.ToString());
				this.TF.KI(oldResources.MaximumTeamCost.ToString());
				this.UF.YI(newResources.MaximumTeamCost.ToString());
				this.SF.KI((oldResources.HeroRosterCap + rosterCapOffset).ToString());
				this.WF.YI((newResources.HeroRosterCap + rosterCapOffset).ToString());
				this.YF.color = Color.white;
				this.WF.color = Color.white;
				this.UF.color = Color.white;
				this.OF.VF("common.amount", newResources.GemReward);
				List<string> lotteryTokenIds = this.controller.FTI.Inventory.Items.Values.ToList().FindAll((ItemConfig item) => item.ItemType == ItemType.LotteryToken).ConvertAll((ItemConfig item) => item.Id);
				int lotteryTokenReward = newResources.ItemsReward.Where((ItemRewardConfig reward) => lotteryTokenIds.Contains(reward.ItemId)).Select((ItemRewardConfig reward) => reward.Amount).Sum();
				this.XF.VF("common.amount", lotteryTokenReward);
				this.ZF.SetActive(oldResources.MaximumPveEnergy != newResources.MaximumPveEnergy);
				this.VF.SetActive(oldResources.HeroRosterCap != newResources.HeroRosterCap);
				this.BF.SetActive(oldResources.MaximumTeamCost != newResources.MaximumTeamCost);
				this.LF.LF = delegate { this.controller.QHF(EQF.RA("resources.name.pveenergy"), EQF.RA("resources.description.pveenergy"), this.LF.GetComponent<RectTransform>(), 0); };
				this.QF.LF = delegate { this.controller.QHF(EQF.RA("herocap.name"), EQF.RA("herocap.description"), this.QF.GetComponent<RectTransform>(), 0); };
				this.DF.LF = delegate { this.controller.QHF(EQF.RA("teamedit.cost"), EQF.RA("teamcost.description"), this.DF.GetComponent<RectTransform>(), 0); };
				this.NF.LF = delegate { this.controller.QHF(EQF.RA("resources.name.gems"), EQF.RA("resources.description.gems"), this.NF.GetComponent<RectTransform>(), 0); };
				this.PF.LF = delegate { this.controller.QHF(EQF.RA("items.name.lottery_basic"), EQF.RA("items.description.lottery_basic"), this.PF.GetComponent<RectTransform>(), 0); };
				return;
			}
			ShowHealOffer(this.controller.ITI, healCount);
			this.IF.BEF(ResourceType.Food, result.KA);
			this.IF.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Food)), EQF.RA(JQF.IJ(ResourceType.Food)), this.IF.GetComponent<RectTransform>(), 0); };
			this.JF.BEF(ResourceType.Iron, result.AA);
			this.JF.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Iron)), EQF.RA(JQF.IJ(ResourceType.Iron)), this.JF.GetComponent<RectTransform>(), 0); };
			this.EF.BEF(ResourceType.Recruits, result.HA);
			this.EF.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.Recruits)), EQF.RA(JQF.IJ(ResourceType.Recruits)), this.EF.GetComponent<RectTransform>(), 0); };
			this.CF.BEF(ResourceType.BattleChests, result.YA);
			this.CF.LF = delegate { this.controller.QHF(EQF.RA(JQF.FJ(ResourceType.BattleChests)), EQF.RA(JQF.IJ(ResourceType.BattleChests)), this.CF.GetComponent<RectTransform>(), 0); };
		}

		/// <summary>
		/// Maps the seasonal quest line types to difficulty text keys: Easy to 2, Medium to 3, Hard
		/// to 5. Any other type gets an empty key.
		/// </summary>
		private string GetSeasonalDifficultyKey(QuestLineConfig questLine)
		{
			switch (questLine.Type)
			{
				case QuestLineType.SeasonalEasy:
					return "quests.difficulty.2";
				case QuestLineType.SeasonalMedium:
					return "quests.difficulty.3";
				case QuestLineType.SeasonalHard:
					return "quests.difficulty.5";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Public entry for starting the reward animations; on a defeat AnimateRewards returns
		/// without doing anything.
		/// </summary>
		public void QE()
		{
			AnimateRewards();
		}

		/// <summary>
		/// Stops the coroutines running on this MonoBehaviour and clears the stage image sprite.
		/// </summary>
		public void DE()
		{
			StopAllCoroutines();
			this.KF.sprite = null;
		}

		/// <summary>
		/// Victory only. Starting iron and food are read before GVN.I is called, while the recruit
		/// count is read inside the callback when it fires. GVN.I receives the callback together
		/// with the result's GA, KA, AA and HA values, and the callback gets the xp, food, iron and
		/// recruits amounts that drive the counters.
		/// </summary>
		private void AnimateRewards()
		{
			if (!this.battleResult.Z) 
				return;
			
			WNF playerData = this.controller.NNF;
			int startIron = playerData.VA.XA(ResourceType.Iron);
			int startFood = playerData.VA.XA(ResourceType.Food);
			Action<int, int, int, int> onComplete = delegate (int xp, int food, int iron, int recruits)
			{
				int currentRecruits = playerData.VA.XA(ResourceType.Recruits);
				// Each MAF bundles a slider, values from playerData and progressData, its counter
				// and, for resources, the same extra GameObject that MC was given for that slider
				// in OE or XE.
				MAF xpAnimation = new MAF
				{
					I = this.NA, 
					AA = playerData.DA.XpProgress, 
					FA = playerData.DA.IA, 
					Z = this.progressData.I, 
					KA = this.progressData.Z, 
					IA = this.XA
				};
				MAF ironAnimation = new MAF
				{
					I = this.QA, 
					AA = playerData.Iron, 
					FA = startIron, 
					Z = this.progressData.AA, 
					KA = startIron, 
					IA = this.UA, 
					JA = this.ZA
				};
				MAF foodAnimation = new MAF
				{
					I = this.LA, 
					AA = playerData.Food, 
					FA = startFood, 
					Z = this.progressData.KA, 
					KA = startFood, 
					IA = this.TA, 
					JA = this.PA
				};
				MAF recruitsAnimation = new MAF
				{
					I = this.DA, 
					AA = playerData.Recruits, 
					FA = currentRecruits, 
					Z = this.progressData.FA, 
					KA = currentRecruits, 
					IA = this.OA, 
					JA = this.VA
				};
				// The counters start in a fixed stagger: XP at 0 s, food 0.4 s, iron 0.8 s and
				// recruits 1.2 s. Recruits play no sound, and every task is tagged so Skip and
				// Close can stop it.
				MXF.Z(this, this.ZC(this.XA, 0f, xp, this.II, xpAnimation), new TaskTag[] { this.animationGroup });
				MXF.Z(this, this.ZC(this.TA, 0.4f, food, this.JI, foodAnimation), new TaskTag[] { this.animationGroup });
				MXF.Z(this, this.ZC(this.UA, 0.8f, iron, this.JI, ironAnimation), new TaskTag[] { this.animationGroup });
				MXF.Z(this, this.ZC(this.OA, 1.2f, recruits, null, recruitsAnimation), new TaskTag[] { this.animationGroup });
				// FF.GFF is called only from inside the callback given to AF.GFF, and the skip
				// button is hidden from FF's callback, so the hero list follows the item list.
				this.AF.GFF(delegate
				{
					this.FF.GFF(delegate
					{
						this.SetSkipButtonVisible(false);
					});
				});
			};
			// The type checks are two separate ifs, so a PvE result falls through to the Quest
			// check and returns there. Any other battle type starts no animation at all.
			if (this.battleResult.BA == BattleType.PvE)
			{
				BZF pvpResult = (BZF)this.battleResult;
				// The PvE result is cast to BZF, and its four values are passed to GVN.I in the
				// same order as for quests.
				GVN.I(onComplete, pvpResult.GA, pvpResult.KA, pvpResult.AA, pvpResult.HA);
			}
			if (this.battleResult.BA != BattleType.Quest)
				return;

			AVF questResult = (AVF)this.battleResult;
			GVN.I(onComplete, questResult.GA, questResult.KA, questResult.AA, questResult.HA);
		}

		/// <summary>
		/// Registers through TaskObject.Current.XA a delegate that puts the label at full scale and
		/// target colour, waits delay seconds, then tweens for 0.3 s. Scale follows EI at t, and
		/// the colour reaches the target at t = 0.5 because t is doubled and Color.Lerp clamps,
		/// e.g. t = 0.25 gives the midpoint between white and the target.
		/// </summary>
		private IEnumerator AnimateLevelUpValue(MyText label, float delay)
		{
			Color color = XYA.LA.QA(TextColor.ResourceAvailable);
			TaskObject.Current.XA(delegate
			{
				label.rectTransform.localScale = Vector3.one;
				label.color = color;
			});
			yield return new OLA(delay);
			yield return TaskObject.LA(0.3f, delegate(float t)
			{
				label.rectTransform.localScale = Vector3.one * this.EI.Evaluate(t);
				label.color = Color.Lerp(Color.white, color, t * 2f);
			});
		}
	}
}
