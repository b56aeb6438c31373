using System;
using System.Collections.Generic;

using UnityEngine;

namespace A
{
	/// <summary>
	/// Class representing setup data for a hero roster modal hero element, together with the roster's layout sizes.
	/// </summary>
	public sealed class HeroRosterElementData : TQF
	{
		/// <summary>
		/// <see cref="HeroDefinition"/> hero object encapsulating information about the hero to
		/// display in this roster modal element.
		/// </summary>
		public HeroDefinition I;

		/// <summary>
		/// List of integers representing the team slots which this hero is slotted into.
		/// </summary>
		public List<int> Z;

		/// <summary>
		/// Callback to invoke when the hero element is clicked. The callback is invoked with the element's object name as a parameter.
		/// </summary>
		public Action<string> KA;

		/// <summary>
		/// Callback to invoke when the hero element's active toggle changes. The callback is invoked with the element's object name as a parameter.
		/// </summary>
		public Action<string> AA;

		/// <summary>
		/// Whether the active toggle is visible.
		/// </summary>
		public bool GA;

		/// <summary>
		/// Whether the multi slot UI is visible.
		/// </summary>
		public bool CA;

		/// <summary>
		/// Whether the slotted heroes UI is visible.
		/// </summary>
		public bool EA;

		public bool HA;

		public bool IA;

		private RectTransform prefab;

		/// <summary>
		/// Whether this hero is active.
		/// </summary>
		public bool FA = true;

		/// <summary>
		/// Fixed layout sizes in pixels for the grid built from this data. They are the same for
		/// every element.
		/// </summary>
		public int NA
		{
			get { return 206; }
		}

		public int PA
		{
			get { return 466; }
		}

		public int ZA
		{
			get { return 5; }
		}

		public int VA
		{
			get { return 46; }
		}

		public int BA
		{
			get { return 5; }
		}

		public int MA
		{
			get { return 5; }
		}

		public int KF
		{
			get { return 46; }
		}

		public int AF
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
