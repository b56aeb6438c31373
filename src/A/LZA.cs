/*
 * Fills one resource row with a label, the current amount, an icon and the gain up to nextAmount.
 */
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class LZA : MonoBehaviour
	{
		[UsedImplicitly]
		[SerializeField]
		private AYA _NAME;
		[SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private Image _ICON;
		[SerializeField]
		[UsedImplicitly]
		private AYA _AMOUNT;
		[UsedImplicitly]
		[SerializeField]
		private AYA _DIFF;

		public void FA(ResourceType type, EQF label, int amount, int nextAmount = 0, bool isProduction = false)
		{
			_NAME.VF(label);
			_AMOUNT.KI(JQF.HI(amount));
			// A production row uses the food production icon for food and the iron production icon
			// for any other type.
			_ICON.sprite = isProduction ? (type == ResourceType.Food ? HHA.FA(IconType.FoodProduction) : HHA.FA(IconType.IronProduction)) : HHA.IA(type);
			_DIFF.BF("common.addition", JQF.HI(nextAmount - amount));
			// With the default nextAmount of 0, the difference is hidden.
			_DIFF.transform.gameObject.SetActive(nextAmount != 0);
		}
	}
}
