/*
 * Shows one leaderboard row: Show writes the ranked name and damage, and Clear blanks both labels.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class UDailyLeaderItem : MonoBehaviour
	{
		[UsedImplicitly, SerializeField] private AYA nameLabel;

		[UsedImplicitly, SerializeField] private AYA damageLabel;

		public void Show(string name, int damage, int rank)
		{	
			// For rank 2 this writes "2. " followed by the name. "D" prints damage as plain
			// digits.
			nameLabel.KI(rank + ". " + name);
			damageLabel.KI(damage.ToString("D"));
		}

		public void Clear()
		{
			nameLabel.KI(string.Empty);
			damageLabel.KI(string.Empty);
		}
	}
}
