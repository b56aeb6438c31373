/*
 * Fills one alliance row from a VQA item for a list that uses the LQF<VQA> members for layout:
 * every item gets size 260 with spacing 40, and IKF writes sprite, name, leader, member count,
 * score, type and trophy requirement into the labels. SVF and WVF expose GZ's LF and OZ to the
 * owner.
 */
using System;
using GameLogic.Alliance;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
namespace A
{
	public sealed class BQA : MonoBehaviour, LQF<VQA>
	{
		[SerializeField]
		[UsedImplicitly]
		private Image CZ;

		[UsedImplicitly]
		[SerializeField]
		private AYA GP;

		[SerializeField]
		[UsedImplicitly]
		private AYA RZ;

		[UsedImplicitly]
		[SerializeField]
		private AYA NP;

		[SerializeField]
		[UsedImplicitly]
		private AYA HZ;

		[UsedImplicitly]
		[SerializeField]
		private AYA UZ;

		[UsedImplicitly]
		[SerializeField]
		private AYA SP;

		[UsedImplicitly]
		[SerializeField]
		private XHA GZ;

		[SerializeField]
		[UsedImplicitly]
		private XHA OZ;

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
		[UsedImplicitly]
		public XHA WVF
		{
			get
			{
				return OZ;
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
			return 260;
		}
		public int Spacing
		{
			get
			{
				return 40;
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
			RZ.KI(item.Z.LeaderName);
			// Shows members over AA, e.g. 12 members and AA 50 give "12/50".
			NP.KI(item.Z.MembersCount + "/" + item.AA);
			SP.KI(item.Z.Score.ToString());
			UZ.KI(JQF.WF(JQF.NI(item.Z.Type)));
			HZ.KI(item.Z.TrophyRequirement.ToString());
		}
		/// <summary>
		/// Leaves the row unchanged for any scale; EKF likewise does nothing.
		/// </summary>
		public void JKF(float scale)
		{
		}
		public void EKF()
		{
		}
	}
}
