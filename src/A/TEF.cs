/*
 * Renders one lottery product card. BF stores the product, summon controller, tutorial and game
 * controller, sets the event-only and featured-only elements, the gem price and the disclaimer,
 * then calls MF and ShowRewardPreviews. MF rebuilds the draw button in one of three modes:
 * currency, free or gem price. Update calls MF again whenever the free magic summon flag differs
 * from the cached value. ShowRewardPreviews loads Z with entries and picks a starting index, and
 * Z.XA, hooked in OnEnable, calls ShowPreview to fill the hero or troop detail panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Shop;
using GameLogic.Tutorials;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
	public sealed class TEF : MonoBehaviour
	{
		[SerializeField, UsedImplicitly]
		private LRA I;
		[SerializeField, UsedImplicitly]
		private MJF Z;
		[SerializeField, UsedImplicitly]
		private AYA KA;
		[SerializeField, UsedImplicitly]
		private AYA AA;
		[SerializeField, UsedImplicitly]
		private AYA FA;
		[SerializeField, UsedImplicitly]
		private GameObject IA;
		[SerializeField, UsedImplicitly]
		private GameObject JA;
		[SerializeField, UsedImplicitly]
		private XHA EA;
		[SerializeField, UsedImplicitly]
		private XHA CA;
		[SerializeField, UsedImplicitly]
		private AYA RA;
		[SerializeField, UsedImplicitly]
		private NGA HA;
		[SerializeField, UsedImplicitly]
		private NGA GA;
		[SerializeField, UsedImplicitly]
		private AYA YA;
		[SerializeField, UsedImplicitly]
		private AYA SA;
		[SerializeField, UsedImplicitly]
		private GameObject WA;
		[SerializeField, UsedImplicitly]
		private Sprite TA;
		[SerializeField, UsedImplicitly]
		private Sprite UA;
		[SerializeField, UsedImplicitly]
		private Sprite OA;
		[SerializeField, UsedImplicitly]
		private Sprite XA;
		[SerializeField, UsedImplicitly]
		private AYA LA;
		[SerializeField, UsedImplicitly]
		private XHA QA;
		[SerializeField, UsedImplicitly]
		private GameObject DA;
		[SerializeField, UsedImplicitly]
		private XHA NA;
		[SerializeField, UsedImplicitly]
		private Image PA;
		[SerializeField, UsedImplicitly]
		private Image ZA;
		[SerializeField, UsedImplicitly]
		private AYA VA;
		[SerializeField, UsedImplicitly]
		private JHA BA;
		[SerializeField, UsedImplicitly]
		private JHA MA;
		[SerializeField, UsedImplicitly]
		private JHA KF;
		[SerializeField, UsedImplicitly]
		private XHA AF;
		[SerializeField, UsedImplicitly]
		private GameObject FF;
		[SerializeField, UsedImplicitly]
		private HorizontalLayoutGroup IF;
		[SerializeField, UsedImplicitly]
		private Image JF;
		[SerializeField, UsedImplicitly]
		private Image EF;
		[SerializeField, UsedImplicitly]
		private AYA CF;
		[SerializeField, UsedImplicitly]
		private List<JHA> RF;
		private GEF owner;
		private OWA gameController;
		private LotteryProduct product;
		private WNF summoning;
		private BEI userSummoning;
		private KHI tutorial;
		private TNF freeDiscountTimer;
		/// <summary>
		/// Holds the value of FreeMagicLotteryAvailable seen by the last MF call; Update compares
		/// against it so MF reruns only when the flag flips.
		/// </summary>
		private bool freeDiscountPurchased;
		
		public RectTransform PF
		{
			get
			{
				return EA.GetComponent<RectTransform>();
			}
		}
		
		public MJF ZF
		{
			get
			{
				return Z;
			}
		}
		
		private bool IsMagicLottery
		{
			get
			{
				// Update reads this every frame, so BF must set product and gameController before
				// the first enabled frame.
				return product.Id == gameController.PA.Shop.Lottery.MagicLotteryProductId;
			}
		}
		
		private bool IsHeroLottery
		{
			get
			{
				return product.Id == gameController.PA.Shop.Lottery.HeroLotteryProductId;
			}
		}
		
		[UsedImplicitly]
		private void OnEnable()
		{
			// The button actions are reassigned on every enable. The XA handler is removed in
			// OnDisable, so a disabled card ignores index changes from Z.
			EA.LF = new Action(OnDrawClicked);
			CA.LF = new Action(OnRewardClicked);
			QA.LF = new Action(OnInfoClicked);
			Z.XA += ShowPreview;
		}
		
		[UsedImplicitly]
		private void OnDisable()
		{
			Z.XA -= ShowPreview;
		}
		
		public void VF()
		{
			Z.DA();
		}
		
		[UsedImplicitly]
		private void Update()
		{
			if (IsMagicLottery && freeDiscountPurchased != userSummoning.FreeMagicLotteryAvailable)
			{
				MF();
			}
		}
		
		public void BF(LotteryProduct item, GEF callback, WNF summonController, KHI tutorialController, OWA controller)
		{
			owner = callback;
			product = item;
			summoning = summonController;
			userSummoning = summonController.FF;
			tutorial = tutorialController;
			gameController = controller;
			
			freeDiscountTimer = userSummoning.FreeMagicLotteryCountdown;
			
			var id = item.Id;
			var hasAssociatedEvent = item.AssociatedEvent != EventId.None;
			I.TF = new Action(owner.ZNF);
			I.OF = new Action(owner.GQI);
			
			var lotteryData = gameController.PA.Shop.Lottery;
			I.XF = THA.LA(id, lotteryData);
			
			KA.VF(EQF.RA(THA.QA(id, lotteryData)));
			
			// A product counts as featured only because its id contains "featured". Exactly one of
			// KA and FA's parent is visible: KA when there is no associated event, FA's parent
			// when there is one.
			var isFeaturedLottery = id.Contains("featured");
			AA.gameObject.SetActive(isFeaturedLottery && !hasAssociatedEvent);
			KA.gameObject.SetActive(!hasAssociatedEvent);
			FA.transform.parent.gameObject.SetActive(hasAssociatedEvent);
			FA.VF(EQF.RA(THA.QA(id, lotteryData)));
			
			IA.SetActive(!hasAssociatedEvent);
			JA.SetActive(hasAssociatedEvent);
			AA.VF(EQF.RA(isFeaturedLottery ? "lottery.description.featured" : string.Empty));
			
			// GA looks the gem price up by the product Label, while MF looks it up by the product
			// Id.
			GA.NFF(ResourceType.Gems, userSummoning.GetGemPrice(item.Label), false, false);
			
			var objectsValue = string.Empty;
			// The troop check comes first, so a magic product whose id contains "troop" still gets
			// "lottery.disclaimertroops".
			if (id.Contains("troop"))
			{
				objectsValue = "lottery.disclaimertroops";
			}
			else if (IsMagicLottery)
			{
				objectsValue = "lottery.disclaimerboth";
			}
			else
			{
				objectsValue = "lottery.disclaimer";
			}
			LA.VF(EQF.RA(objectsValue));
			
			MF();
			ShowRewardPreviews(item);
		}
		
		public void MF()
		{
			freeDiscountPurchased = userSummoning.FreeMagicLotteryAvailable;
			var freeMagicSummon = tutorial.JA(GameLogicModifier.FreeMagicSummon);
			var freeTroopSummon = tutorial.JA(GameLogicModifier.FreeTroopSummon);
			var freeHeroSummon = tutorial.JA(GameLogicModifier.FreeHeroSummon);
			
			// Example: for the magic lottery with the free flag false and FreeTroopSummon on, the
			// draw is free. YA's parent is then hidden below because freeTroopSummon is true. The
			// hero modifier counts only for the hero lottery.
			var isFreeSummon = ((IsMagicLottery && (freeDiscountPurchased || freeMagicSummon || freeTroopSummon)) || (IsHeroLottery && freeHeroSummon));
			
			// These are the defaults: the countdown text and timer are shown, and YA's parent
			// appears only for the magic lottery when there is no free draw and no troop modifier.
			YA.VF(EQF.RA("lottery.magic.nextfree"));
			SA.VF(freeDiscountTimer, 2);
			SA.gameObject.SetActive(true);
			WA.SetActive(true);
			YA.transform.parent.gameObject.SetActive(IsMagicLottery && !freeDiscountPurchased && !freeTroopSummon);
			
			// The currency mode applies only when the draw is not free. It shows one owned
			// catalogue item as the price and the owned count from summoning.IF.Z, hides the
			// timer, and returns so the gem mode below is skipped.
			if (!isFreeSummon && userSummoning.CanPayWithCurrency(product.Id))
			{
				var itemId = product.CatalogueKey;
				
				HA.KRF(itemId, 1, false);
				HA.gameObject.SetActive(true);
				RA.VF(EQF.RA("lottery.draw1"));
				
				var image = EA.gameObject.GetComponent<Image>();
				image.sprite = TA;
				
				var button = EA.gameObject.GetComponent<Button>();
				var state = button.spriteState;
				state.pressedSprite = UA;
				button.spriteState = state;
				
				YA.gameObject.SetActive(true);
				YA.transform.parent.gameObject.SetActive(true);
				
				SA.gameObject.SetActive(false);
				WA.SetActive(false);
				
				var owned = string.Concat("lottery.owned.", itemId);
				
				YA.VF(owned, summoning.IF.Z(itemId));
				
				return;
			}
			
			// Gem mode: the price is hidden on free draws. A free draw uses the TA/UA sprites with
			// large text; a paid draw uses OA/XA with small text.
			HA.NFF(ResourceType.Gems, userSummoning.GetGemPrice(product.Id), false, false);
			HA.gameObject.SetActive(!isFreeSummon);
			RA.VF(EQF.RA(isFreeSummon ? "lottery.free" : "lottery.draw1"));
			
			var currentImage = EA.gameObject.GetComponent<Image>();
			currentImage.sprite = isFreeSummon ? TA : OA;
			
			var currentButton = EA.gameObject.GetComponent<Button>();
			var currentState = currentButton.spriteState;
			currentState.pressedSprite = isFreeSummon ? UA : XA;
			currentButton.spriteState = currentState;
			
			RA.DF = isFreeSummon ? TextSize.Large : TextSize.Small;
		}
		
		private void ShowRewardPreviews(LotteryProduct item)
		{
			var stats = gameController.PA.Battle;
			
			var values = new List<CatalogueEntity>();
			
			// This ends as the highest 1-based rarity with a positive weight across heroes and
			// troops, or -1 if there is none. Example: hero weights {0, 5, 2} add the lists at
			// indexes 1 and 2 and give 3.
			var summonRarity = -1;
			
			if (item.CanDrawHeroes)
			{
				// allHeroes is indexed in step with HeroRarityWeights, one list per rarity slot;
				// the troop lists follow the same pattern.
				var allHeroes = stats.HA(item.Element, item.AssociatedEvent, true);
				
				for (var i = 0; i < item.HeroRarityWeights.Count; ++i)
				{
					if (item.HeroRarityWeights[i] > 0)
					{
						values.AddRange(allHeroes[i].Select(CreateHeroEntry));
						summonRarity = Math.Max(summonRarity, i + 1);
					}
				}
			}
			
			if (item.CanDrawTroops)
			{
				var allTroops = stats.YA(item.Element, true);
				
				for (var i = 0; i < item.TroopRarityWeights.Count; ++i)
				{
					if (item.TroopRarityWeights[i] > 0)
					{
						values.AddRange(allTroops[i].Select(CreateTroopEntry));
						summonRarity = Math.Max(summonRarity, i + 1);
					}
				}
			}
			
			values = ChameleonUtil.HA(values).ToList();
			
			var featuredId = string.Empty;
			
			// A featured id is used only when the product is in the featured rotation or is tied
			// to an event.
			if (owner.LQI.Lottery.FeaturedRotation.Any(y => y.ProductId == item.Id) || item.AssociatedEvent != EventId.None)
			{
				featuredId = item.FeaturedEntity.Id;
			}
			
			Func<CatalogueEntity, KEF> func = value =>
			{
				KEF KEF = new KEF();
				KEF.I = value.Id;
				KEF.Z = value.Type;
				// Hero entries carry no icon in KA, only the LoadSprite callback in AA.
				KEF.KA = value.Type != EntityType.Hero ? GetIcon(value) : null;
				KEF.AA = new Action<string, Action<Sprite>>(LoadSprite);
				KEF.FA = GetBackgroundColor(value);
				KEF.IA = GetElementEffectColor(value);
				return KEF;
			};
			
			var KEFs = values.Select(func).ToList();
			
			// With a featured id, the first entry with that id is chosen; otherwise the first
			// entry whose rarity equals summonRarity is chosen. When nothing matches, FindIndex
			// returns -1 and Math.Max turns it into 0.
			var featuredIndex = KEFs.FindIndex(data => !string.IsNullOrEmpty(featuredId) ? data.I == featuredId : GetRarity(data) == summonRarity);
			
			var startingIndex = Math.Max(0, featuredIndex);
			Z.NA(KEFs, 3f, 1f, 0);
			Z.FF(startingIndex);
			
			// ShowPreview is called directly, so the detail panel matches the starting index as
			// soon as the list is set.
			ShowPreview(startingIndex);
		}
		
		private void LoadSprite(string url, Action<Sprite> callback)
		{
			// The coroutine runs on owner. Each loaded result goes through CA before GVN.I hands
			// it to the callback.
			owner.StartCoroutine(gameController.VA.AA.EA(url, d => GVN.I(callback, d.CA())));
		}
		
		private void ShowPreview(int index)
		{
			// An entry that is neither a hero nor a troop hides both detail panels. Each call
			// rebinds the click handler to the current entry's id.
			var data = Z.LA[index];
			
			var isHero = data.Z == EntityType.Hero;
			var isTroop = data.Z == EntityType.Troop;
			
			DA.SetActive(isHero);
			FF.SetActive(isTroop);
			
			if (isHero)
			{
				var hero = gameController.PA.Battle.Heroes[data.I];
				
				SetHeroPreviewData(hero);
				NA.LF = () => owner.NQI(data.I);
			}
			
			if (isTroop)
			{
				var troop = gameController.PA.Battle.Troops[data.I];
				
				SetTroopPreviewData(troop);
				AF.LF = () => owner.PQI(data.I);
			}
		}
		
		public void II()
		{
			var values = Z.LA;
			
			// FindIndex yields -1 when the list holds no troop entry, and that value is passed
			// unchanged to Z.FF.
			var troopIndex = values.FindIndex(value => value.Z == EntityType.Troop);
			Z.FF(troopIndex);
		}
		
		private Color GetBackgroundColor(CatalogueEntity data)
		{
			// Types other than hero and troop keep ElementType.All and so take that entry's
			// colour. GetElementEffectColor below uses the same lookup but reads AA instead of KA.
			var element = ElementType.All;
			switch (data.Type)
			{
			case EntityType.Hero:
				element = gameController.PA.Battle.Heroes[data.Id].Element;
				break;
			case EntityType.Troop:
				element = gameController.PA.Battle.Troops[data.Id].Element;
				break;
			}
			return gameController.VA.I[element].KA;
		}
		
		private Color GetElementEffectColor(CatalogueEntity data)
		{
			var element = ElementType.All;
			switch (data.Type)
			{
			case EntityType.Hero:
				element = gameController.PA.Battle.Heroes[data.Id].Element;
				break;
			case EntityType.Troop:
				element = gameController.PA.Battle.Troops[data.Id].Element;
				break;
			}
			return gameController.VA.I[element].AA;
		}
		
		private Sprite GetIcon(CatalogueEntity value)
		{
			switch (value.Type)
			{
			case EntityType.Food:
				return HHA.IA(ResourceType.Food);
			case EntityType.Iron:
				return HHA.IA(ResourceType.Iron);
			case EntityType.Item:
				return gameController.MA.I[value.Id].I();
			case EntityType.Hero:
				return gameController.VA.AA.JA(value.Id).CA();
			case EntityType.Troop:
				return gameController.VA.UA[value.Id].I();
			}
			// Any type not listed above falls back to HHA.AA().
			return HHA.AA();
		}
		
		private int GetRarity(KEF data)
		{
			switch (data.Z)
			{
			case EntityType.Item:
				return gameController.PA.Inventory.Items[data.I].Rarity;
			case EntityType.Hero:
				return gameController.PA.Battle.Heroes[data.I].Rarity;
			case EntityType.Troop:
				return gameController.PA.Battle.Troops[data.I].Rarity;
			}
			// Other types count as rarity 0. They never match summonRarity, which is -1 or at
			// least 1.
			return 0;
		}
		
		private void SetHeroPreviewData(HeroConfig data)
		{
			var valuesProvider = gameController.VA;
			
			var iconSprite = valuesProvider.ZA(data.Element, YVF.SpecialType.None);
			
			PA.sprite = iconSprite;
			var natSize = ZA.GetComponent<Image>().sprite.rect.size;
			// The width becomes the sprite's natural width times the rarity, with the height
			// unchanged. For example, 40 px at rarity 3 gives 120 px.
			ZA.GetComponent<RectTransform>().sizeDelta = Vector2.Scale(natSize, new Vector2(data.Rarity, 1f));
			
			VA.VF(EQF.RA(JQF.JJ(data.Id)));
			
			BA.NFF(CharacterStat.Health, Stat(CharacterStat.Health, data));
			MA.NFF(CharacterStat.Attack, Stat(CharacterStat.Attack, data));
			KF.NFF(CharacterStat.Defense, Stat(CharacterStat.Defense, data));
		}
		
		private int Stat(CharacterStat stat, HeroConfig data)
		{
			// The preview uses MaxLevel from levelUp.KA for the total level returned by levelUp.Z;
			// it is not a player-owned level.
			var levelUp = gameController.PA.CharacterLevelUp;
			
			var totalLevel = levelUp.Z(data.AA());
			var maxLevel = levelUp.KA(data.AA(), totalLevel).MaxLevel;
			
			return data.JA(stat, maxLevel, totalLevel, levelUp);
		}
		
		private void SetTroopPreviewData(TroopConfiguration data)
		{
			CF.VF(EQF.RA(JQF.WJ(data.Id)));
			
			JF.sprite = gameController.VA.ZA(data.Element, YVF.SpecialType.None);
			
			var natSize = ZA.GetComponent<Image>().sprite.rect.size;
			EF.GetComponent<RectTransform>().sizeDelta = Vector2.Scale(natSize, new Vector2(data.Rarity, 1f));
			
			var levelUp = gameController.PA.TroopLevelUp;
			// Troop stats are computed at the MaxLevel for the troop's rarity. The loop then fills
			// exactly four RF rows, so RF needs at least four entries.
			var curStats = data.KA(levelUp.I(data.Rarity).MaxLevel, levelUp, false);
			
			for (var i = 0; i < 4; ++i)
			{
				var stat = curStats.Z(i);
				SetTroopStat(RF[i], stat.Key, stat.Value);
			}
		}
		
		private void SetTroopStat(JHA component, TroopStat stat, int value)
		{
			// A row keyed TroopStat.None is hidden and left unfilled.
			var isValidStat = stat != TroopStat.None;
			component.gameObject.SetActive(isValidStat);
			
			if (!isValidStat)
			{
				return;
			}
			
			// Stats flagged by TroopConfiguration.AA are formatted with JQF.OI, and all others
			// with JQF.XI.
			var isSpeedStat = TroopConfiguration.AA(stat);
			var valueString = isSpeedStat ? JQF.OI(value) : JQF.XI(value);
			
			component.NFF(stat, valueString);
		}
		
		private void OnDrawClicked()
		{
			owner.QQI(product.Id);
		}
		
		private void OnRewardClicked()
		{
			// The reward button sends the product Label rather than its Id.
			owner.QQI(product.Label);
		}
		
		private void OnInfoClicked()
		{
			owner.NQI("rabbit_green");
		}
		
		private static CatalogueEntity CreateHeroEntry(string item)
		{
			return new CatalogueEntity {Type = EntityType.Hero, Id = item, Amount = 1};
		}
		
		private static CatalogueEntity CreateTroopEntry(string item)
		{
			return new CatalogueEntity {Type = EntityType.Troop, Id = item, Amount = 1};
		}
	}
}
