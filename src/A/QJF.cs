/*
 * Inventory panel with main tabs Z and loot sub-tabs KA. XA must be called before the panel is
 * enabled, because OnEnable uses the controller. Each tab choice goes through OnTabSelected, which
 * builds XJF rows, rebuilds the scrolling list and its bottom buttons, and resizes the viewport.
 * It also shows the empty label HA when there is nothing to list. The main tab and the loot
 * sub-tab are remembered in separate fields, so going back to Loot opens the sub-tab used last.
 * OnResized reapplies the last viewport layout.
 */
using System.Collections.Generic;
using System.Linq;
using GameLogic.Items;
using GameLogic.Characters;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A{
	public sealed class QJF : MonoBehaviour{
		[SerializeField]
		[UsedImplicitly]
		private LRA I;

		[SerializeField]
		[UsedImplicitly]
		private LYF Z;

		[SerializeField]
		[UsedImplicitly]
		private LYF KA;

		[SerializeField]
		[UsedImplicitly]
		private RectTransform AA;

		[SerializeField]
		[UsedImplicitly]
		private ScrollRect FA;

		[SerializeField]
		[UsedImplicitly]
		private RectTransform IA;

		[SerializeField]
		[UsedImplicitly]
		private RectTransform JA;

		[SerializeField]
		[UsedImplicitly]
		private RectTransform EA;

		[SerializeField]
		[UsedImplicitly]
		private RectTransform CA;

		[SerializeField]
		[UsedImplicitly]
		private ZHA RA;

		[SerializeField]
		[UsedImplicitly]
		private AYA HA;

		private InventoryMenu controller;

		private OWA context;

		/// <summary>
		/// Main tab restored by LA. It starts on battle items.
		/// </summary>
		private TabType selectedTab=TabType.InventoryBattleItems;

		/// <summary>
		/// Sub-tab reopened when Loot is chosen. It starts on ascension materials.
		/// </summary>
		private TabType selectedLootTab=TabType.InventoryAscensionMaterials;

		/// <summary>
		/// Last layout, kept so OnResized can apply it again.
		/// </summary>
		private ViewPortSize viewPortSize;

		/// <summary>
		/// Null until the first ShowItems. Each tab change replaces it.
		/// </summary>
		private YQF<XJF,OJF> list;

		public void XA(InventoryMenu controller, OWA context){
			this.controller = controller;
			this.context = context;
			this.Z.AA(new List<TabType>{TabType.InventoryTroops, TabType.InventoryBattleItems, TabType.InventoryLoot, TabType.InventoryGeneral});
			this.KA.AA(new List<TabType>{TabType.InventoryAscensionMaterials, TabType.InventoryIngredients});
		}

		[UsedImplicitly]
		private void OnEnable(){
			// The tab handlers are attached before LA, so any selection raised while the tab is
			// restored gets handled.
			this.I.TF=this.controller.Close;
			this.Z.Z+=this.OnTabSelected;
			this.KA.Z+=this.OnTabSelected;
			this.LA();
			MXF.I(this, this.OnResized);
		}

		[UsedImplicitly]
		private void OnDisable(){
			this.Z.Z-=this.OnTabSelected;
			this.KA.Z-=this.OnTabSelected;
		}

		[UsedImplicitly]
		private void Update(){
			// Advances the current list each frame. It does nothing before any tab has been shown.
			this.list?.SA();
		}

		public void LA(){
			this.Z.FA(this.selectedTab);
		}

		/// <summary>
		/// Rebuilds the current main tab, for example after the inventory changes.
		/// </summary>
		public void QA(){
			this.OnTabSelected(this.selectedTab);
		}

		private void OnTabSelected(TabType tab){
			switch(tab){
			case TabType.InventoryBattleItems:{
				this.selectedTab=tab;
				var items=this.controller.GetItems(ItemType.Battle);
				this.ShowItems(this.CreateItems(items));
				this.SetLootTabsVisible(false);
				var buttons=new List<EHA>();
				// The craft button is added only when the controller offers a forge recipe.
				var recipe=this.controller.GetForgeCandidate();
				if(recipe!=null){
					buttons.Add(new EHA("forge.craft.button",()=>this.controller.OpenCategory(recipe.Slot),ZHA.ButtonStyle.Normal,false));
				}
				buttons.Add(new EHA("common.getmore",this.controller.OpenBattleItemsShop,ZHA.ButtonStyle.Normal,false));
				this.SetButtons(true,buttons.ToArray());
				this.ResizeViewPort(ViewPortSize.BottomButtonsShown);
				this.HA.gameObject.SetActive(!items.Any());
				this.HA.VF(EQF.RA("inventory.noitems"));
				break;
			}
			case TabType.InventoryTroops:{
				this.selectedTab=tab;
				var troops=new List<XJF>();
				foreach(var owned in this.controller.GetOwnedTroops()){
					// Each owned troop's definition id is looked up in the battle config. TA and
					// UA are set so that OJF.PA can work out level-based stats.
					var troop=this.controller.Config.Battle.Troops[owned.TroopDefinition.Id];
					troops.Add(new XJF{
						YA=troop.Id,
						WA=troop,
						TA=owned.TroopDefinition,
						UA=this.controller.Config.TroopLevelUp,
						OA=this.context.VA.UA[troop.Id].I(),
						XA=this.context.VA.I[troop.Element].GA,
						Prefab=this.AA
					});
				}
				this.ShowItems(troops);
				this.SetLootTabsVisible(false);
				this.SetButtons(true,new EHA("teamedit.equip",this.controller.EditTeam,ZHA.ButtonStyle.Normal,false),new EHA("common.getmore",this.controller.OpenLinkedMenu,ZHA.ButtonStyle.Normal,false));
				this.ResizeViewPort(ViewPortSize.BottomButtonsShown);
				this.HA.gameObject.SetActive(!troops.Any());
				this.HA.VF(EQF.RA("teamedit.notroops"));
				break;
			}
			case TabType.InventoryGeneral:{
				this.selectedTab=tab;
				var items=this.controller.GetItems(ItemType.LotteryToken);
				items.AddRange(this.controller.GetItems(ItemType.Refill));
				// Lottery tokens come first, then refills, in the order the controller returns
				// them. Sorting is turned off so this order stays.
				this.ShowItems(this.CreateItems(items),false);
				this.SetLootTabsVisible(false);
				this.SetButtons(false);
				this.ResizeViewPort(ViewPortSize.FullSize);
				this.HA.gameObject.SetActive(!items.Any());
				this.HA.VF(EQF.RA("inventory.noitems"));
				break;
			}
			case TabType.InventoryLoot:
				this.selectedTab=tab;
				// Loot shows no list of its own. It reselects the stored sub-tab on KA.
				this.KA.FA(this.selectedLootTab);
				this.SetLootTabsVisible(true);
				this.SetButtons(false);
				this.ResizeViewPort(ViewPortSize.LootTabsShown);
				this.HA.gameObject.SetActive(false);
				break;
			case TabType.InventoryAscensionMaterials:{
				// Only selectedLootTab changes here, so selectedTab stays on Loot.
				this.selectedLootTab=tab;
				var items=this.controller.GetItems(ItemType.HeroCrafting);
				this.ShowItems(this.CreateItems(items));
				this.SetLootTabsVisible(true);
				this.SetButtons(false);
				this.ResizeViewPort(ViewPortSize.LootTabsShown);
				this.HA.gameObject.SetActive(!items.Any());
				this.HA.VF(EQF.RA("inventory.noitems"));
				break;
			}
			case TabType.InventoryIngredients:{
				this.selectedLootTab=tab;
				var items=this.controller.GetItems(ItemType.ItemCrafting);
				this.ShowItems(this.CreateItems(items));
				this.SetLootTabsVisible(true);
				this.SetButtons(false);
				this.ResizeViewPort(ViewPortSize.LootTabsShown);
				this.HA.gameObject.SetActive(!items.Any());
				this.HA.VF(EQF.RA("inventory.noitems"));
				break;
			}
			}
		}

		private void SetLootTabsVisible(bool visible){
			this.KA.gameObject.SetActive(visible);
		}

		private List<XJF> CreateItems(IEnumerable<LFI> items){
			var result = new List<XJF>();
			foreach(var item in items){
				result.Add(this.CreateItem(item));
			}

			return result;
		}

		private List<XJF> CreateItems(IEnumerable<TroopConfiguration> troops){
			var result = new List<XJF>();
			foreach(var troop in troops){
				result.Add(new XJF{
					YA=troop.Id,
					WA=troop,
					OA=this.context.VA.UA[troop.Id].I(),
					XA=this.context.VA.ZA(troop.Element, YVF.SpecialType.None),
					Prefab=this.AA
				});
			}

			return result;
		}

		/// <summary>
		/// QA is true only for a Refill item whose energy type is below its limit.
		/// </summary>
		private XJF CreateItem(LFI item){
			return new XJF{
				YA=item.Id,
				SA=item,
				LA=this.context.XF(item.Id),
				QA=item.Config.ItemType==ItemType.Refill&&this.CanUseRefill(((RefillItemConfig)item.Config).TypeOfRefill,this.controller.PlayerData),
				OA=this.context.MA.I[item.Id].I(),
				KA=this.ShowItemInfo,
				DA=this.UseRefill,
				Prefab=this.AA
			};
		}

		/// <summary>
		/// True when the current value AA() is under the limit FA. For example, 40 of 50 gives true
		/// and 50 of 50 gives false. Other refill types give false.
		/// </summary>
		private bool CanUseRefill(GameLogic.Shop.RefillType type,WNF state){
			switch(type){
			case GameLogic.Shop.RefillType.PveEnergy:
				return state.CF.AA()<state.CF.FA;
			case GameLogic.Shop.RefillType.PvpEnergy:
				return state.RF.AA()<state.RF.FA;
			case GameLogic.Shop.RefillType.AllianceEnergy:
				return state.HF.AA()<state.HF.FA;
			default:
				return false;
			}
		}

		/// <summary>
		/// The list is keyed by each row's YA.
		/// </summary>
		private void ShowItems(List<XJF> items, bool sort=true){
			if(sort){
				items.Sort(this.CompareItems);
			}
			this.list=new YQF<XJF, OJF>(items.Select(x=>new KeyValuePair<string,XJF>(x.YA,x)),this.EA,this.IA,true,null);
			// A value of 1 is the top of a ScrollRect, so every new list opens scrolled to the
			// top.
			this.FA.verticalNormalizedPosition=1.0F;
		}

		/// <summary>
		/// Higher rarity comes first, and ties are ordered by ZHI.I on the ids. For example, rarity
		/// 3 sorts before rarity 1. The row kind is judged only from first, so both rows must be of
		/// the same kind.
		/// </summary>
		private int CompareItems(XJF first,XJF second){
			if(first.WA!=null){
				var byTroopRarity=second.WA.Rarity.CompareTo(first.WA.Rarity);
				return byTroopRarity!=0?byTroopRarity:ZHI.I(first.YA,second.YA);
			}
			var byItemRarity=second.SA.Config.Rarity.CompareTo(first.SA.Config.Rarity);
			return byItemRarity!=0?byItemRarity:ZHI.I(first.YA,second.YA);
		}

		private void ShowItemInfo(XJF item, RectTransform anchor){
			var config=item.SA.Config;
			THA.AF(config.Id, this.context, this.controller.Navigation,anchor,false);
		}

		/// <summary>
		/// Rows that are not refills are ignored.
		/// </summary>
		private void UseRefill(XJF item, RectTransform anchor){
			var config=item.SA.Config;
			if(config.ItemType!=ItemType.Refill){
				return;
			}
			this.controller.DHF((RefillItemConfig)config);
		}

		/// <summary>
		/// Each entry becomes a new button under CA. With visible false and no entries, the
		/// container is just hidden.
		/// </summary>
		private void SetButtons(bool visible, params EHA[] buttons){
			ChameleonUtil.GA(this.CA);
			this.CA.gameObject.SetActive(visible);
			foreach(var button in buttons){
				this.AddButton(button);
			}
		}

		private void AddButton(EHA button){
			var view = Object.Instantiate(this.RA);
			view.transform.SetParent(this.CA);
			// SetParent keeps world scale by default, so the local scale is reset to one.
			view.transform.localScale=Vector3.one;
			view.HIF=300;
			view.GIF=500;
			view.IIF(button.Contents);
			view.LF=button.OnClick;
		}

		private enum ViewPortSize{
			FullSize,
			LootTabsShown,
			BottomButtonsShown
		}

		/// <summary>
		/// The loot tab height, minus 1, is used both as the top inset when loot tabs show and as
		/// the bottom inset when buttons show. For example, a parent 1000 high and tabs 81 high
		/// give an inset of 80 and a viewport of 920. FullSize fills the whole parent.
		/// </summary>
		private void ResizeViewPort(ViewPortSize size){
			this.viewPortSize=size;
			var tabsHeight=this.KA.GetComponent<RectTransform>().rect.height-1.0F;
			var parentSize=this.JA.parent.GetComponent<RectTransform>().rect.size;
			var remaining=parentSize.y-tabsHeight;
			switch(size){
			case ViewPortSize.FullSize:
				this.JA.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top,0, parentSize.y);
				break;
			case ViewPortSize.LootTabsShown:
				this.JA.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top,tabsHeight, remaining);
				break;
			case ViewPortSize.BottomButtonsShown:
				this.JA.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom,tabsHeight, parentSize.y-tabsHeight);
				break;
			}
			this.JA.pivot=new Vector2(0.5F,0.5F);
		}

		/// <summary>
		/// Registered through MXF.I in OnEnable.
		/// </summary>
		private void OnResized(){
			this.ResizeViewPort(this.viewPortSize);
		}
	}
}
