/*
 * Draws one row of the inventory list, shown as either an owned item or a troop. XJF carries the
 * data for a row. WA picks how to draw it: a null SA means a troop row, drawn by PA, and any other
 * value means an item row, drawn by NA. Both paths share SetRarity, which sets the width of the
 * rarity image.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A{
	public sealed class OJF : MonoBehaviour, WQF<XJF>{
		[SerializeField]
		[UsedImplicitly]
		private AYA AA;

		[SerializeField]
		[UsedImplicitly]
		private AYA FA;

		[SerializeField]
		[UsedImplicitly]
		private AYA IA;

		[SerializeField]
		[UsedImplicitly]
		private Image JA;

		[SerializeField]
		[UsedImplicitly]
		private Image EA;

		[SerializeField]
		[UsedImplicitly]
		private XHA CA;

		[SerializeField]
		[UsedImplicitly]
		private ZHA RA;

		[SerializeField]
		[UsedImplicitly]
		private GameObject HA;

		[SerializeField]
		[UsedImplicitly]
		private AYA GA;

		[SerializeField]
		[UsedImplicitly]
		private Image YA;

		[SerializeField]
		[UsedImplicitly]
		private List<JHA> SA;

		/// <summary>
		/// The troop panel HA is hidden here. The RA button is shown only for Refill items.
		/// </summary>
		public void NA(XJF item){
			var id=item.SA.Id;
			this.AA.VF(EQF.RA(JQF.KJ(id)));
			this.JA.sprite=item.OA;
			this.IA.KI("[#!]x[#] "+item.SA.Amount);
			this.HA.SetActive(false);
			var config=item.SA.Config;
			var isRefill=config.ItemType==GameLogic.Items.ItemType.Refill;
			this.RA.gameObject.SetActive(isRefill);
			// The icon click hands the row and the icon's rect to the row's KA callback, so the
			// receiver can anchor a popup to it.
			this.CA.LF=()=>GVN.I(item.KA, item, this.JA.rectTransform);
			// Refill and crafting items show their config rarity. Any other item gets rarity 0,
			// which makes the rarity image zero wide.
			if(isRefill){
				this.RA.LF=()=>GVN.I(item.DA, item, this.RA.ZFF);
				// QA comes from the row's creator and tells whether the refill can be used right
				// now.
				this.RA.UMA(item.QA);
				this.SetRarity(config.Rarity);
			}
			else{
				this.FA.VF(item.LA);
				if(config.ItemType==GameLogic.Items.ItemType.HeroCrafting||config.ItemType==GameLogic.Items.ItemType.ItemCrafting){
					this.SetRarity(config.Rarity);
				}
				else{
					this.SetRarity(0);
				}
			}
		}

		/// <summary>
		/// The troop's stats are worked out for its owned level TA.Level, using the level-up table
		/// UA.
		/// </summary>
		public void PA(XJF troop){
			var id=troop.WA.Id;
			this.AA.VF(EQF.RA(JQF.WJ(id)));
			this.JA.sprite=troop.OA;
			this.SetRarity(troop.WA.Rarity);
			this.YA.sprite=troop.XA;
			this.GA.KI(troop.TA.Level.ToString("D"));
			var stats=troop.WA.KA(troop.TA.Level,troop.UA,false);
			// Only the first four stat entries are shown, so SA must hold at least four views.
			for(var i=0;i<4;i++){
				var stat=stats.Z(i);
				this.SetStat(this.SA[i],stat.Key,stat.Value);
			}
			this.HA.SetActive(true);
			this.RA.gameObject.SetActive(false);
		}

		/// <summary>
		/// A None stat hides its slot. TroopConfiguration.AA decides whether the value is shown as
		/// a percentage or as a plain number.
		/// </summary>
		private void SetStat(JHA view,GameLogic.Characters.TroopStat stat,int value){
			var visible=!(stat==GameLogic.Characters.TroopStat.None);
			view.gameObject.SetActive(visible);
			if(!visible){
				return;
			}
			var isPercent=TroopConfiguration.AA(stat);
			var text=isPercent?JQF.OI(value):JQF.XI(value);
			view.NFF(stat,text);
		}

		/// <summary>
		/// Stretches EA to rarity copies of its sprite's width and keeps the height. For example, a
		/// 20x20 sprite with rarity 3 gives 60x20.
		/// </summary>
		private void SetRarity(int rarity){
			var size=this.EA.sprite.rect.size;
			this.EA.GetComponent<RectTransform>().sizeDelta=Vector2.Scale(size,new Vector2(rarity,1.0F));
		}

		public void WA(XJF item){
			if(item.SA==null){
				this.PA(item);
			}
			else{
				this.NA(item);
			}
		}
	}

	/// <summary>
	/// Data for a row. Item rows fill SA, and troop rows fill WA, TA and UA instead. The int
	/// properties are constant for every row.
	/// </summary>
	public sealed class XJF : TQF{
		public string YA;

		public LFI SA;

		public TroopConfiguration WA;

		public TroopState TA;

		public TroopLevelConfiguration UA;

		public Sprite OA;

		public Sprite XA;

		public EQF LA;

		public bool QA;

		/// <summary>
		/// Called when the row's icon is clicked.
		/// </summary>
		public System.Action<XJF,RectTransform> KA;

		/// <summary>
		/// Called when the row's refill button is clicked.
		/// </summary>
		public System.Action<XJF,RectTransform> DA;

		private RectTransform prefab;

		public int NA{
			get{
				return 320;
			}
		}

		public int PA{
			get{
				return 500;
			}
		}

		public int ZA{
			get{
				return 30;
			}
		}

		public int VA{
			get{
				return 40;
			}
		}

		public int BA{
			get{
				return 0;
			}
		}

		public int MA{
			get{
				return 0;
			}
		}

		public int KF{
			get{
				return 40;
			}
		}

		public int AF{
			get{
				return 40;
			}
		}

		public RectTransform Prefab{
			get{
				return this.prefab;
			}

			set{
				this.prefab=value;
			}
		}
	}
}
