/*
 * Builds and controls a hero roster tab. The roster is a YQF list of owned-hero rows followed by
 * empty-slot rows up to the slot limit. Initialize must set m_Menu before OnEnable binds the frame
 * and action buttons to it. A level-up mode swaps two bottom bars, optionally animated, and
 * reroutes hero clicks from MXI to GLI. Rows can be re-sorted in place, either by the dropdown's
 * comparison or by compareHeroes. That comparison puts the featured hero first when WLI holds,
 * then orders by descending battle rating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using A;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Elements {
	public sealed class TabContentIaps : MonoBehaviour {
		/// <summary>
		/// compareHeroes ranks this hero id ahead of all others whenever WLI returns true for it.
		/// </summary>
		private const string FeaturedHeroId = "nomad_female_archer";
		[UsedImplicitly]
		[SerializeField]
		private LRA m_Frame;
		[UsedImplicitly]
		[SerializeField]
		private XHA m_ActionButton;
		[UsedImplicitly]
		[SerializeField]
		private XHA m_LevelUpButton;
		[UsedImplicitly]
		[SerializeField]
		private Image m_LevelUpOverlay;
		[UsedImplicitly]
		[SerializeField]
		private JGA m_SortingOptionsDropdown;
		[UsedImplicitly]
		[SerializeField]
		private XHA m_CancelLevelUpButton;
		[UsedImplicitly]
		[SerializeField]
		private RectTransform m_DefaultBottomBar;
		[UsedImplicitly]
		[SerializeField]
		private RectTransform m_LevelUpBottomBar;
		[UsedImplicitly]
		[SerializeField]
		private AnimationCurve m_ShowCurve;
		[UsedImplicitly]
		[SerializeField]
		private AnimationCurve m_HideCurve;
		[UsedImplicitly]
		[SerializeField]
		private AYA m_SlotsUsedText;
		[UsedImplicitly]
		[SerializeField]
		private RectTransform m_ListViewport;
		[UsedImplicitly]
		[SerializeField]
		private ScrollRect m_ScrollRect;
		[UsedImplicitly]
		[SerializeField]
		private RectTransform m_ListContent;
		[UsedImplicitly]
		[SerializeField]
		private RectTransform m_HeroRowPrefab;
		[UsedImplicitly]
		[SerializeField]
		private RectTransform m_EmptySlotPrefab;
		private IJF m_Menu;
		private YQF<HeroRosterElementData, HeroRosterModalHero> m_List;
		private bool m_LevelUpSelectionEnabled;
		public bool LevelUpSelectionEnabled {
			get { return m_LevelUpSelectionEnabled; }
			private set { m_LevelUpSelectionEnabled = value; }
		}
		/// <summary>
		/// Lazily yields the AGA component of each row whose KA is set; rows without KA or without
		/// that component are skipped. The query is evaluated again on every enumeration.
		/// </summary>
		public IEnumerable<AGA> DisplayedCells {
			get {
				return m_List.EA
					.Where( item => item.KA != null )
					.Select( item => item.KA.GetComponent<AGA>() )
					.Where( cell => cell != null );
			}
		}
		[UsedImplicitly]
		private void OnEnable() {
			m_Frame.TF = m_Menu.RJI;
			m_ActionButton.LF = m_Menu.HLI;
			m_LevelUpButton.LF = onLevelUpClicked;
			m_CancelLevelUpButton.LF = onCancelLevelUpClicked;
			m_SortingOptionsDropdown.FH += onSortingChanged;
			// Every enable leaves level-up mode, without animation.
			setLevelUpSelection( false, false );
		}
		[UsedImplicitly]
		private void OnDisable() {
			// Mirrors the subscription in OnEnable so enabling repeatedly does not stack FH
			// handlers.
			m_SortingOptionsDropdown.FH -= onSortingChanged;
		}
		[UsedImplicitly]
		private void Update() {
			if( m_List != null ) {
				m_List.SA();
			}
		}
		public void Initialize( IJF menu ) {
			m_Menu = menu;
			// BJF runs before Refresh because populateList sorts heroes with the dropdown's AEF.
			m_SortingOptionsDropdown.BJF();
			Refresh();
		}
		public void Refresh() {
			populateList();
		}
		void onSortingChanged() {
			// Before the first populateList there are no rows to sort.
			if( m_List == null ) {
				return;
			}
			// Re-sorts the existing rows in place and refreshes them through SA, without
			// rebuilding the list.
			m_List.EA.Sort( new Comparison<SQF<HeroRosterElementData, HeroRosterModalHero>>( compareBySortingOption ) );
			m_List.SA();
		}
		void setLevelUpSelection( bool selectionEnabled, bool animated ) {
			var displayed = Vector2.zero;
			// Bars sit at y 0 when shown and y -600 when hidden; level-up mode hides the default
			// bar and shows the level-up bar.
			var hidden = new Vector2( 0.0f, -600.0f );
			LevelUpSelectionEnabled = selectionEnabled;
			// The dark background is shown only during level-up selection.
			m_Frame.LF = ( selectionEnabled ? BackgroundType.Dark : BackgroundType.None );
			m_LevelUpOverlay.gameObject.SetActive( selectionEnabled );
			if( !animated ) {
				m_DefaultBottomBar.anchoredPosition = ( LevelUpSelectionEnabled ? hidden : displayed );
				m_LevelUpBottomBar.anchoredPosition = ( LevelUpSelectionEnabled ? displayed : hidden );
				return;
			}
			// Over 0.5, each bar follows its own curve; with linear curves, progress 0.5 puts both
			// bars at y -300. The flag is read on every step, not captured at the start.
			ChameleonUtil.IA( this, 0.5f, progress => {
				var hiding = Vector2.Lerp( displayed, hidden, m_HideCurve.Evaluate( progress ) );
				var showing = Vector2.Lerp( hidden, displayed, m_ShowCurve.Evaluate( progress ) );
				m_DefaultBottomBar.anchoredPosition = ( LevelUpSelectionEnabled ? hiding : showing );
				m_LevelUpBottomBar.anchoredPosition = ( LevelUpSelectionEnabled ? showing : hiding );
			} );
		}
		void populateList() {
			var entries = new List<KeyValuePair<string, HeroRosterElementData>>();
			List<OwnedHero> heroes = m_Menu.NNF.AF.OwnedIdToHeroDefinitions.Values.ToList();
			// Heroes are ordered by the dropdown's comparison before any row is built, so the
			// initial row order matches the selected option.
			heroes.Sort( new Comparison<OwnedHero>( m_SortingOptionsDropdown.AEF ) );
			foreach( var hero in heroes ) {
				string heroKey = hero.Key;
				var teamNumbers = new List<int>();
				// Team numbers are 1-based; a hero in the teams at indices 0 and 2 gets [1, 3].
				for( int i = 0; i < m_Menu.NNF.AF.Teams.Count; i++ ) {
					var team = m_Menu.NNF.AF.Teams[i];
					foreach( var member in team.TeamMembers ) {
						// The break stops at the first match in a team, so a hero listed twice in
						// one team is counted once.
						if( member.OwnedHeroId == heroKey ) {
							teamNumbers.Add( i + 1 );
							break;
						}
					}
				}
				entries.Add( new KeyValuePair<string, HeroRosterElementData>( heroKey, new HeroRosterElementData() {
					Prefab = m_HeroRowPrefab,
					I = hero.HeroDefinition,
					Z = teamNumbers,
					KA = OnHeroSelected
				} ) );
			}
			int slotCount = m_Menu.NNF.DA.JA;
			int usedCount = heroes.Count;
			// Pads with empty rows up to the slot count. With 10 slots and 7 heroes, keys EMPTY0
			// to EMPTY2 are added; with 12 heroes, Mathf.Max keeps the count at zero.
			for( int emptyCount = Mathf.Max( slotCount - usedCount, 0 ), x = 0; x < emptyCount; x++ ) {
				entries.Add( new KeyValuePair<string, HeroRosterElementData>( "EMPTY" + x, new HeroRosterElementData() { Prefab = m_EmptySlotPrefab } ) );
			}
			// Every populateList replaces the previous list with a new one.
			m_List = new YQF<HeroRosterElementData, HeroRosterModalHero>( entries, m_ListContent, m_ListViewport, m_ScrollRect.vertical, null );
			// With 7 heroes and 10 slots this shows "7/10".
			m_SlotsUsedText.VF( "heroroster.slotsused", string.Format( "{0}/{1}", usedCount, slotCount ) );
		}
		/// <summary>
		/// Clicks go to GLI while level-up selection is on, and to MXI otherwise.
		/// </summary>
		public void OnHeroSelected( string heroKey ) {
			if( LevelUpSelectionEnabled ) {
				m_Menu.GLI( heroKey );
			} else {
				m_Menu.MXI( heroKey );
			}
		}
		int getBattleRating( HeroDefinition hero ) {
			return m_Menu.MPA.PA.Battle.CA( hero );
		}
		/// <summary>
		/// Also scrolls back to the top, so the highest-ranked row is visible.
		/// </summary>
		public void SortByBattleRating() {
			m_List.EA.Sort( new Comparison<SQF<HeroRosterElementData, HeroRosterModalHero>>( compareByBattleRating ) );
			m_List.SA();
			m_ScrollRect.verticalNormalizedPosition = 1.0f;
		}
		/// <summary>
		/// Null heroes sort last.
		/// </summary>
		int compareHeroes( HeroDefinition a, HeroDefinition b ) {
			if( a == null && b == null ) {
				return 0;
			}
			if( a == null ) {
				return 1;
			}
			if( b == null ) {
				return -1;
			}
			// When both are the featured hero, the one with WLI true comes first.
			if( a.Id == b.Id && a.Id == FeaturedHeroId ) {
				return m_Menu.WLI( b ).CompareTo( m_Menu.WLI( a ) );
			}
			if( a.Id == FeaturedHeroId && m_Menu.WLI( a ) ) {
				return -1;
			}
			if( b.Id == FeaturedHeroId && m_Menu.WLI( b ) ) {
				return 1;
			}
			// Higher battle rating first; ratings 120 and 90 put the 120 hero ahead.
			return getBattleRating( b ).CompareTo( getBattleRating( a ) );
		}
		void onLevelUpClicked() {
			setLevelUpSelection( true, true );
		}
		void onCancelLevelUpClicked() {
			setLevelUpSelection( false, true );
		}
		int compareBySortingOption( SQF<HeroRosterElementData, HeroRosterModalHero> a, SQF<HeroRosterElementData, HeroRosterModalHero> b ) {
			// Rows are wrapped into OwnedHero so the dropdown's hero comparison can be reused for rows
			// already built.
			var first = new OwnedHero() { Key = a.I, HeroDefinition = a.Z.I };
			return m_SortingOptionsDropdown.AEF( first, new OwnedHero() { Key = b.I, HeroDefinition = b.Z.I } );
		}
		/// <summary>
		/// Rows compare by their hero definition; empty-slot rows have none and so go last.
		/// </summary>
		int compareByBattleRating( SQF<HeroRosterElementData, HeroRosterModalHero> a, SQF<HeroRosterElementData, HeroRosterModalHero> b ) {
			return compareHeroes( a.Z.I, b.Z.I );
		}
	}
} // namespace UI.Elements
