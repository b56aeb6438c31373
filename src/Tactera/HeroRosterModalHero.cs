using UnityEngine;

namespace A
{
	/// <summary>
	/// Behaviour representing a single hero in the hero roster modal. The hero to display is
	/// set using <see cref="HeroRosterModalHero.WA"/>.
	/// </summary>
	public sealed class HeroRosterModalHero : MonoBehaviour, WQF<HeroRosterElementData>
	{
		private HeroRosterElementData setup;
		private AGA elementView;

		public AGA LA
		{
			get { return elementView; }
		}



		public void WA(HeroRosterElementData data)
		{
			setup = data;

			// The view is looked up on every Setup. If it is missing, the data is stored but no
			// callbacks are wired.
			elementView = GetComponent<AGA>();

			if(elementView != null)
			{
				elementView.CJF = data.I;
				if(data.Z != null)
				{
					elementView.OJF(data.Z);
				}
			}

			UA();
		}



		public void UA()
		{
			if (elementView == null)
			{
				return;
			}

			elementView.LF = OnSelected;
			elementView.TC = OnActiveToggled;

			elementView.SJF = setup.GA;
			elementView.TJF = setup.CA;
			elementView.GJF = setup.FA;
			elementView.WJF = setup.HA;
			elementView.RJF = setup.IA;
			elementView.YJF = setup.EA;
		}

		private void OnSelected()
		{
			// Callbacks receive this GameObject's name rather than the hero, so the name has to
			// identify the element to whoever set the callback.
			GVN.I(setup.KA, name);
		}

		private void OnActiveToggled()
		{
			GVN.I(setup.AA, name);
		}
	}
}
