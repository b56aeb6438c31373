/*
 * A row view for the offense-damage leaderboard. IKF binds one data item to the avatar and the
 * rank, name and damage labels, and routes button presses to the item's IA with the player's id.
 * Row size is fixed: FKF and Spacing are constants.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class ULeaderboardItem : MonoBehaviour, LQF<PlayerOffenseDamageLeaderboardItemData>
	{
		[UsedImplicitly, SerializeField] private XHA button;
		[UsedImplicitly, SerializeField] private Image avatarImage;
		[UsedImplicitly, SerializeField] private AYA rankLabel;
		[SerializeField, UsedImplicitly] private AYA nameLabel;
		[UsedImplicitly, SerializeField] private AYA damageLabel;

		private int minSize;
		private int maxSize;
		private float scaleDuration;

		public int MinSize
		{
			get { return minSize; }
			private set { minSize = value; }
		}

		public int MaxSize
		{
			get { return maxSize; }
			private set { maxSize = value; }
		}

		/// <summary>
		/// Returns 100 whatever item is passed.
		/// </summary>
		public int FKF(PlayerOffenseDamageLeaderboardItemData a)
		{
			return 100;
		}

		public int Spacing
		{
			// Fixed gap of 10 between rows.
			get { return 10; }
		}

		public float ScaleDuration
		{
			get { return scaleDuration; }
			private set { scaleDuration = value; }
		}

		public void IKF(PlayerOffenseDamageLeaderboardItemData a)
		{
			var data = a;
			var player = data.Z;
			// Assigned with =, so each IKF call replaces the previous handler and the button
			// targets the last bound player.
			button.LF = delegate
			{
				GVN.I(data.IA, player.Id);
			};

			avatarImage.sprite = data.AA;
			rankLabel.KI(data.FA.ToString("D"));
			nameLabel.KI(player.Name);
			damageLabel.KI(data.Damage.ToString("D"));
		}

		/// <summary>
		/// Has no body, so calls to it have no effect on the row.
		/// </summary>
		public void JKF(float a)
		{
			
		}

		public void EKF()
		{
			
		}
	}
}
