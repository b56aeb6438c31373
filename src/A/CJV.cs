using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// One opponent slot of the pre-race screen.
	/// </summary>
	public sealed class CJV : MonoBehaviour
	{
		public TDF NameLabel;
		public TDF LevelLabel;
		public Image Portrait;

		public void VV(string name, int level, Sprite portrait)
		{
			NameLabel.SI = name;
			LevelLabel.SI = level.ToString();
			Portrait.sprite = portrait;
			gameObject.SetActive(true);
		}
	}
}
