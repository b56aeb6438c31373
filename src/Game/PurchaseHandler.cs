/*
 * Logs a message for a purchased product id, mapping known ids to case numbers through a static
 * dictionary; only "100.gold.coins" is recognized.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Game
{
	[AddComponentMenu("")]
	public sealed class PurchaseHandler : MonoBehaviour
	{
		private static Dictionary<string, int> productIndex;

		public void HandlePurchase(string productId)
		{
			string key = productId;
			if (key != null)
			{
				int num;
				// The table is built on the first call and shared by every instance.
				if (productIndex == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(1);
					dictionary.Add("100.gold.coins", 0);
					productIndex = dictionary;
				}
				if (productIndex.TryGetValue(key, out num))
				{
					switch (num)
					{
					case 0:
						Debug.Log("You Got Money!");
						return;
					}
				}
			}
			// Null ids and ids missing from the table both reach this log.
			Debug.Log(string.Format("Unrecognized productId \"{0}\"", productId));
		}
	}
}
