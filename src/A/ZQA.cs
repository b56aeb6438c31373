/*
 * Fills one ranked alliance row from a VQA item: sprite, name, leader and score always, and the
 * rank number and badge only when YP is assigned. Items are sized 170 with spacing 30 for the list
 * that drives this LQF<VQA> implementation; SVF hands an action to GZ.LF.
 */
using System;
using GameLogic.Alliance;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
namespace A
{
	public sealed class ZQA : MonoBehaviour, LQF<VQA>
	{
		[SerializeField]
		[UsedImplicitly]
		private Image CZ;

		[UsedImplicitly]
		[SerializeField]
		private MyText YP;

		[SerializeField]
		[UsedImplicitly]
		private AYA GP;

		[UsedImplicitly]
		[SerializeField]
		private AYA RZ;

		[SerializeField]
		[UsedImplicitly]
		private AYA HZ;

		[UsedImplicitly]
		[SerializeField]
		private XHA GZ;

		[SerializeField]
		[UsedImplicitly]
		private Image YZ;

		[UsedImplicitly]
		[SerializeField]
		private Sprite SZ;

		[UsedImplicitly]
		[SerializeField]
		private Sprite WZ;

		[UsedImplicitly]
		[SerializeField]
		private Sprite TZ;

		private int minSize;

		private int maxSize;

		private float scaleDuration;
		public Action SVF
		{
			set
			{
				GZ.LF = value;
			}
		}
		public int MinSize
		{
			get
			{
				return minSize;
			}
			private set
			{
				minSize = value;
			}
		}
		public int MaxSize
		{
			get
			{
				return maxSize;
			}
			private set
			{
				maxSize = value;
			}
		}
		public int FKF(VQA item)
		{
			return 170;
		}
		public int Spacing
		{
			get
			{
				return 30;
			}
		}
		public float ScaleDuration
		{
			get
			{
				return scaleDuration;
			}
			private set
			{
				scaleDuration = value;
			}
		}
		public void IKF(VQA item)
		{
			CZ.sprite = item.KA;
			GP.KI(item.Z.Name);
			if (YP != null)
			{
				int rank = item.I;
				YP.YI(rank.ToString("D"));
				Image rankImage = YZ;
				Sprite sprite;
				// Rank 1 picks TZ, rank 2 WZ and any other rank SZ; the badge is then hidden
				// outside 1 to 3, so SZ only shows for rank 3, e.g. rank 7 gets SZ but stays
				// hidden.
				if (rank != 1)
				{
					if (rank != 2)
					{
						sprite = SZ;
					}
					else
					{
						sprite = WZ;
					}
				}
				else
				{
					sprite = TZ;
				}
				rankImage.sprite = sprite;
				YZ.gameObject.SetActive(rank > 0 && rank < 4);
			}
			RZ.VF("alliance.leader", item.Z.LeaderName);
			HZ.VF("alliance.score", item.Z.Score);
		}
		/// <summary>
		/// No-op for any scale, as is EKF.
		/// </summary>
		public void JKF(float scale)
		{
		}
		public void EKF()
		{
		}
	}
}
