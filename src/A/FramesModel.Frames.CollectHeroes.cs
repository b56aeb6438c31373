/*
 * Creates one view per hero in the given list, parenting each to a container transform and
 * assigning the hero to it; the frame object and a fixed tracking id come from overridden
 * properties.
 */
using System.Collections.Generic;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

#region Usings

#endregion

namespace A
{
	public sealed class OVA : ORA
	{
		#region Fields

		[SerializeField]
		[UsedImplicitly]
		private LHA CF;

		[SerializeField]
		[UsedImplicitly]
		private AGA IJA;

		[SerializeField]
		[UsedImplicitly]
		private Transform JJA;

		#endregion

		#region Properties

		public override string TrackingId
		{
			get
			{
				return "CollectHeroes";
			}
		}

		public override LHA Frame
		{
			get
			{
				return CF;
			}
		}

		#endregion

		#region Methods

		public void PFF(List<HeroDefinition> heroes)
		{
			// Views made by earlier calls are not removed here, so each call adds children.
			foreach (var hero in heroes)
			{
				var view = Instantiate(IJA);
				view.transform.SetParent(JJA);

				view.CJF = hero;
			}
		}

		#endregion
	}
}
