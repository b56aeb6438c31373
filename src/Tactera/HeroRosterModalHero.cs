using Tactera;
using UnityEngine;

namespace Tactera
{
	/// <summary>
	/// Behaviour representing a single hero in the hero roster modal. The hero to display is
	/// set using <see cref="Tactera.HeroRosterModalHero.Setup"/>.
	/// </summary>
	public sealed class HeroRosterModalHero : MonoBehaviour, ISetupEvent<HeroRosterElementData>
	{
		private HeroRosterElementData setup;
		private HeroRosterElement elementView;

		public HeroRosterElement ElementView
		{
			get { return elementView; }
		}



		public void Setup(HeroRosterElementData data)
		{
			setup = data;

			// The view is looked up on every Setup. If it is missing, the data is stored but no
			// callbacks are wired.
			elementView = GetComponent<HeroRosterElement>();

			if(elementView != null)
			{
				elementView.Hero = data.HeroData;
				if(data.TeamSlots != null)
				{
					elementView.SetTeamSlots(data.TeamSlots);
				}
			}

			SetupCallbacks();
		}



		public void SetupCallbacks()
		{
			if (elementView == null)
			{
				return;
			}

			elementView.SelectedDelegate = OnSelected;
			elementView.ActiveDelegate = OnActiveToggled;

			elementView.ShowActiveToggle = setup.ShowActiveToggle;
			elementView.ShowMultiSlots = setup.ShowMultiSlots;
			elementView.IsActive = setup.IsActive;
			elementView.ShowUnlockLock = setup.ShowUnlockLock;
			elementView.IsHighlighted = setup.IsHighlighted;
			elementView.ShowSlottedHeroesUi = setup.ShowSlottedHeroesUi;
		}

		private void OnSelected()
		{
			// Callbacks receive this GameObject's name rather than the hero, so the name has to
			// identify the element to whoever set the callback.
			ActionUtils.Invoke<string>(setup.OnClick, name);
		}

		private void OnActiveToggled()
		{
			ActionUtils.Invoke<string>(setup.OnToggleActive, name);
		}
	}
}
