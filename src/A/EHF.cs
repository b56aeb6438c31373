using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// The leaderboards: ECF picks the tab shown when the screen opens.
	/// </summary>
	public sealed class EHF : XTA
	{
		[SerializeField]
		[UsedImplicitly]
		private GameObject view;

		[SerializeField]
		[UsedImplicitly]
		private GameObject[] tabs;

		private TabType tab;

		public override string LA
		{
			get
			{
				return "Leaderboards";
			}
		}

		public override GameObject XMA
		{
			get
			{
				return view;
			}
		}

		public override bool LMA
		{
			get
			{
				return true;
			}
		}

		public void ECF(TabType tab)
		{
			this.tab = tab;
		}

		/// <summary>
		/// Shows the view with the page of the chosen tab, counted from TopPlayers, and hides the
		/// others.
		/// </summary>
		public override void GMA()
		{
			int index = this.tab - TabType.TopPlayers;
			for (int i = 0; i < this.tabs.Length; i++)
			{
				this.tabs[i].SetActive(i == index);
			}
			this.view.SetActive(true);
		}

		public override void QMA()
		{
			this.view.SetActive(false);
		}
	}
}
