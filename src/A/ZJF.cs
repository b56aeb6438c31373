/*
 * Fills and clears the level-info view shown by DJF. TA stores the screen, fills the province and
 * level text and the enemy list, and sets the battleground image and up to five random loot slots.
 * OnEnable links the buttons to that screen, so TA must run before the view is activated, as
 * DJF.GMA does. WA returns the enemy views to the pool NHA CA.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A{
	public sealed class ZJF : MonoBehaviour{
		[SerializeField]
		[UsedImplicitly]
		private LRA I;

		[SerializeField]
		[UsedImplicitly]
		private XHA Z;

		[SerializeField]
		[UsedImplicitly]
		private ZHA KA;

		[SerializeField]
		[UsedImplicitly]
		private Image AA;

		[SerializeField]
		[UsedImplicitly]
		private AYA FA;

		[SerializeField]
		[UsedImplicitly]
		private AYA IA;

		[SerializeField]
		[UsedImplicitly]
		private AYA JA;

		[SerializeField]
		[UsedImplicitly]
		private Transform EA;

		[SerializeField]
		[UsedImplicitly]
		private NHA CA;

		[SerializeField]
		[UsedImplicitly]
		private List<YGA> RA;

		/// <summary>
		/// Every view taken from the pool, so WA can return each one.
		/// </summary>
		private readonly List<NHA> enemies=new List<NHA>();

		private DJF screen;

		public RectTransform SA{
			get{
				return this.KA.GetComponent<RectTransform>();
			}
		}

		[UsedImplicitly]
		private void OnEnable(){
			this.KA.LF=this.screen.RTI;
			this.Z.LF=this.screen.ZNF;
		}

		public void WA(){
			foreach(var enemy in this.enemies){
				PoolManager.IA(enemy,this.CA);
			}
			this.enemies.Clear();
		}


		/// <summary>
		/// Province and level numbers are shown counting from 1. Common enemies come first, then
		/// bosses that are not already common, with duplicates dropped.
		/// </summary>
		public void TA(DJF screen, ProvinceConfiguration province, LevelConfiguration level, HWA.EnemyIdToData enemyData){
			PoolManager.AA<NHA>(this.CA,3);
			this.screen=screen;
			this.I.TF=this.screen.ZNF;
			this.IA.VF(EQF.RA(JQF.PI(level.ProvinceId)));
			this.JA.VF("map.province.number",this.screen.FTI.Map.Provinces.GetIndex(level.I.ProvinceId)+1);
			this.FA.VF("levelname",level.I.Index+1);
			this.AddEnemies(level.CommonEnemyIds,false);
			var bosses=level.BossEnemyDefinitions.Select(x=>x.Id).ToList();
			bosses.RemoveAll(x=>level.CommonEnemyIds.Contains(x));
			this.AddEnemies(bosses.Distinct().ToList(),true);
			this.AA.sprite=this.screen.HQI(level.I);
			var loot=new List<string>(province.I);
			loot.AddRange(province.Z);
			var picked=this.PickRandom(loot,5);
			// Slots beyond the number picked are hidden, so RA needs at least five entries.
			for(var i=0;i<5;i++){
				if(i>=picked.Count){
					this.RA[i].gameObject.SetActive(false);
					continue;
				}
				var itemId=picked[i];
				var slot=this.RA[i];
				var rarity=this.screen.MPA.PA.Inventory.Items[itemId].Rarity;
				slot.VEF(itemId,0,rarity);
				slot.LF=()=>THA.AF(itemId,this.screen.MPA,this.screen.ZLI,slot.GetComponent<RectTransform>(),true);
				slot.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// With count or fewer entries, source itself is returned unchanged, duplicates included.
		/// Otherwise indices are drawn at random until target distinct values are found.
		/// </summary>
		private List<string> PickRandom(List<string> source, int count){
			if(source.Count<=count){
				return source;
			}
			var result = new List<string>();
			// target is capped by the number of distinct values, so the loop ends. For example, 7
			// entries holding 3 distinct values with count 5 give 3.
			var target=Mathf.Min(count,source.Distinct().Count());
			do{
				var index=Random.Range(0,source.Count);
				var value=source[index];
				if(!result.Contains(value)){
					result.Add(value);
				}
			}while(result.Count<target);
			return result;
		}

		/// <summary>
		/// Each view comes from the pool, is moved under EA with its scale reset, and is recorded
		/// in enemies.
		/// </summary>
		private void AddEnemies(List<string> enemyIds, bool isBoss){
			foreach(var enemyId in enemyIds){
				var view = PoolManager.FA<NHA>(this.CA);
				view.transform.SetParent(this.EA);
				view.transform.localScale=Vector3.one;
				view.NFF(enemyId,this.screen.MPA,isBoss);
				this.enemies.Add(view);
			}
		}
	}
}
