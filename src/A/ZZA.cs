namespace A
{
	using UnityEngine;

	public sealed class ZZA : MonoBehaviour, WQF<VZA>
	{
		private VZA _DATA;
		private GYA _GRID;

		public GYA TA
		{
			get
			{
				return _GRID;
			}
		}

		/// <summary>
		/// GYA is optional. Without it, data is stored but no grid is set up.
		/// </summary>
		public void WA(VZA c)
		{
			_DATA = c;
			_GRID = GetComponent<GYA>();
			if (_GRID != null)
			{
				_GRID.CJF = c.I;
				// Z is applied only when it is not null, so a null list leaves the grid's earlier
				// value.
				if (c.Z != null)
				{
					_GRID.OJF(c.Z);
				}
			}
			UA();
		}

		public void UA()
		{
			if (_GRID == null)
			{
				return;
			}
			_GRID.LF = OnPrimaryAction;
			_GRID.TC = OnSecondaryAction;
			_GRID.RJF = _DATA.IA;
			_GRID.YJF = _DATA.EA;
			_GRID.GJF = _DATA.FA;
			_GRID.TJF = _DATA.CA;
		}

		/// <summary>
		/// Passes this object's name to the data's callback; GVN.I receives the callback even if it
		/// was never set.
		/// </summary>
		private void OnPrimaryAction()
		{
			GVN.I(_DATA.KA, name);
		}

		private void OnSecondaryAction()
		{
			GVN.I(_DATA.AA, name);
		}
	}
}
