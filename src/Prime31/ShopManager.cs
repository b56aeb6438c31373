using P31.UI.Buttons;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// The shop, one object per section in ShopSection's order.
	/// </summary>
	public sealed class ShopManager : MonoBehaviour
	{
		public GameObject[] Sections;

		public void OpenSection(CenterButton.ShopSection section)
		{
			gameObject.SetActive(true);
			for (int i = 0; i < Sections.Length; i++)
			{
				Sections[i].SetActive(i == (int)section);
			}
		}
	}
}
