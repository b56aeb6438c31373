using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// One line of an offer's contents: icon, name and, when asked, the amount.
	/// </summary>
	public sealed class FYF : Service
	{
		[SerializeField, UsedImplicitly]
		private Image I;
		[SerializeField, UsedImplicitly]
		private AYA Z;
		[SerializeField, UsedImplicitly]
		private AYA KA;
		[SXF]
		private OWA context;

		public void BJF(CatalogueEntity content, bool showAmount)
		{
			THA.YHA info = THA.KF(content, this.context);
			this.I.sprite = info.I;
			this.Z.VF(info.Z);
			this.KA.gameObject.SetActive(showAmount);
			if (showAmount)
			{
				this.KA.KI(JQF.HI(content.Amount));
			}
		}
	}
}
