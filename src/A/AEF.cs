using UnityEngine;

namespace A
{
	/// <summary>
	/// A slot view of the hero carousel.
	/// </summary>
	public interface AEF
	{
		RectTransform CA { get; }

		GameObject RA { get; }

		void HA(KEF heroSelectionData);

		void GA(float centerLerpPercent);

		void YA();
	}
}
