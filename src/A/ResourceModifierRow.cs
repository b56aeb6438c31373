/*
 * Fills one UI row with a description and base food and iron amounts, each with an icon and a
 * difference label that appears only when the total differs from the base amount. The isIcon flag
 * picks production icons instead of plain resource icons for both resources.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;

namespace A
{
	public sealed class ResourceModifierRow : MonoBehaviour
	{
		[SerializeField, UsedImplicitly]
		private AYA _description;
		
		[SerializeField, UsedImplicitly]
		private Image _foodIcon;
		
		[SerializeField, UsedImplicitly]
		private Image _ironIcon;
		
		[SerializeField, UsedImplicitly]
		private AYA _foodAmount;
		
		[SerializeField, UsedImplicitly]
		private AYA _ironAmount;

		[SerializeField, UsedImplicitly]
		private AYA _foodModifier;
		
		[SerializeField, UsedImplicitly]
		private AYA _ironModifier;

		public void Setup(
			EQF description,
			int foodAmount,
			int ironAmount,
			int foodTotal,
			int ironTotal,
			bool isIcon)
		{
			_description.VF(description);
			_foodAmount.KI(foodAmount.ToString("D"));
			_foodIcon.sprite = isIcon ?
				HHA.FA(IconType.FoodProduction) :
				HHA.IA(ResourceType.Food);

			// The modifier is total minus base: foodAmount 100 with foodTotal 120 passes "20" into
			// the addition text, a total of 90 passes "-10", and equal values hide the label on
			// the next line.
			_foodModifier.BF("common.addition", new object[] { (foodTotal - foodAmount).ToString("D") });
			_foodModifier.gameObject.SetActive(
				foodTotal - foodAmount != 0);

			_ironAmount.KI(ironAmount.ToString("D"));
			_ironIcon.sprite = isIcon ?
				HHA.FA(IconType.IronProduction) :
				HHA.IA(ResourceType.Iron);

			_ironModifier.BF("common.addition", new object[] { (ironTotal - ironAmount).ToString("D") });
			_ironModifier.gameObject.SetActive(
				ironTotal - ironAmount != 0);
		}
	}
}
