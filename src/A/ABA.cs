using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// A resource row of the building info showing food and iron side by side, each with the
	/// difference to the next level when that is set.
	/// </summary>
	public sealed class ABA : MonoBehaviour
	{
		[UsedImplicitly]
		[SerializeField]
		private AYA _NAME;
		[SerializeField]
		[UsedImplicitly]
		private Image _FOODICON;
		[SerializeField]
		[UsedImplicitly]
		private AYA _FOODAMOUNT;
		[UsedImplicitly]
		[SerializeField]
		private AYA _FOODDIFF;
		[SerializeField]
		[UsedImplicitly]
		private Image _IRONICON;
		[SerializeField]
		[UsedImplicitly]
		private AYA _IRONAMOUNT;
		[UsedImplicitly]
		[SerializeField]
		private AYA _IRONDIFF;

		public void EA(EQF label, int food, int iron, int nextFood, int nextIron, bool isProduction)
		{
			_NAME.VF(label);
			_FOODAMOUNT.KI(JQF.HI(food));
			_IRONAMOUNT.KI(JQF.HI(iron));
			_FOODICON.sprite = isProduction ? HHA.FA(IconType.FoodProduction) : HHA.IA(ResourceType.Food);
			_IRONICON.sprite = isProduction ? HHA.FA(IconType.IronProduction) : HHA.IA(ResourceType.Iron);
			// A difference of a resource shows only when its next amount is set.
			_FOODDIFF.BF("common.addition", JQF.HI(nextFood - food));
			_FOODDIFF.transform.gameObject.SetActive(nextFood != 0);
			_IRONDIFF.BF("common.addition", JQF.HI(nextIron - iron));
			_IRONDIFF.transform.gameObject.SetActive(nextIron != 0);
		}
	}
}
