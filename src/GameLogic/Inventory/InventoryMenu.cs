/*
 * Hosts the QJF inventory dialog and exposes player data, config and navigation to it. GMA binds
 * the dialog through NHF, hands it this menu and the config service via XA, clears the refresh
 * flag and activates it. YMA rebuilds the dialog through QA only when RefreshViewOnResume was set
 * since the last rebuild. The remaining methods either query the data service for items, troops or
 * a forge candidate, or forward navigation requests to WW.
 */
using System;
using System.Linq;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

namespace A {

	public sealed class InventoryMenu : XTA {

		public override string LA {
			get { return "Inventory"; }
		}

		public override UnityEngine.GameObject XMA {
			get { return InventoryDialogPrefab.gameObject; }
		}

		public override bool LMA { get { return true; } }

		[UsedImplicitlyAttribute]
		[SerializeField]
		private QJF InventoryDialogPrefab;

		[SXF]
		private UXA m_Navigation = null;
		[SXF]
		private ALA m_DataService = null;
		[SXF]
		private OWA m_ConfigService = null;
		/// <summary>
		/// Set from outside through RefreshViewOnResume to request a single QA rebuild on the next
		/// YMA.
		/// </summary>
		private bool m_NeedReconfigurationOnResume;

		public WNF PlayerData { get { return m_DataService.RXF; } }

		public XNF Config { get { return m_ConfigService.PA; } }

		public bool RefreshViewOnResume {
			get { return m_NeedReconfigurationOnResume; }
			set { m_NeedReconfigurationOnResume = value; }
		}

		public UXA Navigation { get { return WW; } }

		public override void GMA() {
			this.NHF( ref InventoryDialogPrefab );
			InventoryDialogPrefab.XA( this, m_ConfigService );
			// Cleared after XA so a flag left from an earlier session does not trigger a rebuild
			// straight after setup.
			RefreshViewOnResume = false;
			XMA.SetActive( true );
		}

		public override void YMA() {
			if ( !RefreshViewOnResume ) { return; }
			// Cleared before QA so each request causes exactly one rebuild.
			RefreshViewOnResume = false;
			InventoryDialogPrefab.QA();
		}

		public override void QMA() {
			XMA.SetActive( false );
		}

		public void Close() {
			m_Navigation.YWF( null );
		}

		public System.Collections.Generic.List<LFI> GetItems( GameLogic.Items.ItemType xType ) {
			return m_DataService.RXF.IF.AA( xType );
		}

		public System.Collections.Generic.List<VMF> GetOwnedTroops() {
			// Copies the owned-troop dictionary values into a new list, in the dictionary's
			// enumeration order.
			return m_DataService.RXF.AF.OwnedIdToTroopDefinitions.Values.ToList();
		}

		public void OpenLinkedMenu() {
			WW.FSF();
		}

		public void EditTeam() {
			WW.BGF( TeamEditType.OnlyEditTeam, null, -1 );
		}

		public void OpenCategory( string xCategory ) {
			WW.UYF( xCategory );
		}

		public void OpenBattleItemsShop() {
			WW.ASF( TabType.ShopBattleItems );
		}

		[CanBeNull]
		public HZF GetForgeCandidate() {
			// Returns the highest-level hero from the "forge" query whose PA is false, or null
			// when none qualify.
			var HeroList = m_DataService.RXF.VA.QA( "forge", false );
			var EligibilityList = HeroList.Where( m => !m.PA ).ToList();
			if ( EligibilityList.Count == 0 ) { return null; }
			// Sorted ascending by Level, so Last picks the highest; eligible levels 3, 7 and 5
			// return the level-7 hero. List.Sort is unstable, so among equal levels the hero
			// returned is not fixed.
			EligibilityList.Sort( ( m, n ) => m.Level.CompareTo( n.Level ) );
			return EligibilityList.Last();
		}
	}
}
