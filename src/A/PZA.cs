/*
 * Opens and hides a view and hands itself to that view through YA. It exposes the state
 * controller's state and the injected game data for the view to read. A resume refreshes the view
 * only if RefreshViewOnResume was set, and opening the screen clears that flag.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class PZA : XTA
	{
		public override string LA
		{
			get
			{
				return "Barracks";
			}
		}

		public override GameObject XMA
		{
			get
			{
				return _VIEW.gameObject;
			}
		}

		[UnityEngine.SerializeField]
		private BZA _VIEW;
		[SXF]
		private OWA _GAMEDATA;
		[SXF]
		private ALA _STATECTRL;
		private bool _REFRESHVIEWONRESUME;

		public WNF NNF
		{
			get
			{
				return _STATECTRL.RXF;
			}
		}

		public OWA MPA
		{
			get
			{
				return _GAMEDATA;
			}
		}

		public bool RefreshViewOnResume
		{
			get
			{
				return _REFRESHVIEWONRESUME;
			}
			set
			{
				_REFRESHVIEWONRESUME = value;
			}
		}

		public override bool LMA
		{
			get
			{
				return true;
			}
		}

		public override void GMA()
		{
			NHF(ref _VIEW);
			_VIEW.YA(this);
			RefreshViewOnResume = false;
			_VIEW.gameObject.SetActive(true);
		}

		/// <summary>
		/// The flag is cleared before SA runs, so each request gives one refresh.
		/// </summary>
		public override void YMA()
		{
			if (!RefreshViewOnResume)
			{
				return;
			}
			RefreshViewOnResume = false;
			_VIEW.SA();
		}

		public override void QMA()
		{
			_VIEW.gameObject.SetActive(false);
		}

		public void RJI()
		{
			WW.YWF(null);
		}

		public void HJI(string unitId)
		{
			WW.TGF(unitId);
		}

		public void GJI(string unitId)
		{
			// Resolves the unit id through the state before passing it on.
			WW.QWF(NNF.AF.SA(unitId), true);
		}
	}
}
