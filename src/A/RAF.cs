/*
 * Fills a trait row: the icon sprite comes from assets.XA indexed by trait.CF, and the description
 * from EQF.EA over JQF.EE(trait.HF) and trait.UA.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class RAF : MonoBehaviour
	{
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private Image traitIcon;
		[UnityEngine.SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private AYA traitDescription;

		public void KA(VSA assets, XAI trait)
		{
			this.traitIcon.sprite = assets.XA[trait.CF].I();
			this.traitDescription.VF(EQF.EA(JQF.EE(trait.HF), new System.Func<string, string>(trait.UA)));
		}
	}
}
