using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// One enemy in the level information: its portrait, framed as a boss or a common enemy.
	/// </summary>
	public sealed class NHA : MonoBehaviour
	{
		[UsedImplicitly, SerializeField] private Image portrait;
		[UsedImplicitly, SerializeField] private GameObject bossFrame;
		[UsedImplicitly, SerializeField] private GameObject commonFrame;

		public void NFF(string enemyId, OWA gameData, bool isBoss)
		{
			HWA data;
			portrait.sprite = gameData.VA.OA.TryGetValue(enemyId, out data) ? data.I() : HHA.AA();
			bossFrame.SetActive(isBoss);
			commonFrame.SetActive(!isBoss);
		}
	}
}
