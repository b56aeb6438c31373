using Tactera;
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Tactera
{
	/// <summary>
	/// Class representing setup data for a hero roster modal hero element, together with the roster's layout sizes.
	/// </summary>
	public sealed class HeroRosterElementData : SetupEventArgs
	{
		/// <summary>
		/// <see cref="Tactera.PlayerOwnedHero"/> hero object encapsulating information about the hero to
		/// display in this roster modal element.
		/// </summary>
		public PlayerOwnedHero HeroData;

		/// <summary>
		/// List of integers representing the team slots which this hero is slotted into.
		/// </summary>
		public List<int> TeamSlots;

		/// <summary>
		/// Callback to invoke when the hero element is clicked. The callback is invoked with the element's object name as a parameter.
		/// </summary>
		public Action<string> OnClick;

		/// <summary>
		/// Callback to invoke when the hero element's active toggle changes. The callback is invoked with the element's object name as a parameter.
		/// </summary>
		public Action<string> OnToggleActive;

		/// <summary>
		/// Whether the active toggle is visible.
		/// </summary>
		public bool ShowActiveToggle;

		/// <summary>
		/// Whether the multi slot UI is visible.
		/// </summary>
		public bool ShowMultiSlots;

		/// <summary>
		/// Whether the slotted heroes UI is visible.
		/// </summary>
		public bool ShowSlottedHeroesUi;

		public bool ShowUnlockLock;

		public bool IsHighlighted;

		private RectTransform prefab;

		/// <summary>
		/// Whether this hero is active.
		/// </summary>
		public bool IsActive = true;

		/// <summary>
		/// Fixed layout sizes in pixels for the grid built from this data. They are the same for
		/// every element.
		/// </summary>
		public int CellWidth
		{
			get { return 206; }
		}

		public int CellHeight
		{
			get { return 466; }
		}

		public int TopPadding
		{
			get { return 5; }
		}

		public int RowHeaderHeight
		{
			get { return 46; }
		}

		public int SidePadding
		{
			get { return 5; }
		}

		public int BottomPadding
		{
			get { return 5; }
		}

		public int CellOffset
		{
			get { return 46; }
		}

		public int RowSpacing
		{
			get { return 20; }
		}
		
		/// <summary>
		/// Prefab to display in the grid created from this roster element data, containing the view logic needed to display this data.
		/// </summary>
		public RectTransform Prefab
		{
			get
			{
				return prefab;
			}
			set
			{
				prefab = value;
			}
		}
	}
}
