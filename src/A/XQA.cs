/*
 * Fills one member-list row from a QQA.LQA entry: the avatar, the rank visual, the position, the
 * name and the trophies, plus a click handler that passes the member id to the entry's callback.
 * Every row reports size 100 and spacing 10.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class XQA : MonoBehaviour, LQF<QQA.LQA>
	{
		[UsedImplicitly]
		[SerializeField]
		private XHA SF;

		[UsedImplicitly]
		[SerializeField]
		private Image CP;

		[UsedImplicitly]
		[SerializeField]
		private AYA HP;

		[UsedImplicitly]
		[UnityEngine.SerializeField]
		private AYA GP;

		[UsedImplicitly]
		[UnityEngine.SerializeField]
		private AYA YP;

		[UsedImplicitly]
		[SerializeField]
		private AYA SP;

		private int minSize;

		private int maxSize;

		private float scaleDuration;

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

		public int FKF(QQA.LQA _)
		{
			return 100;
		}

		public int Spacing
		{
			get
			{
				return 10;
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

		public void IKF(QQA.LQA a)
		{
			AllianceMemberData member = a.I;
			// Each call replaces the previous handler, so a reused row reports the member it was
			// last filled with.
			SF.LF = delegate
			{
				GVN.I(a.AA, member.Id);
			};
			CP.sprite = a.KA;
			YP.VF(EQF.RA(JQF.VJ(member.Rank)));
			HP.KI(a.Z.ToString("D"));
			GP.KI(member.Name);
			// Negative trophy counts show as 0: -5 prints "0", while 250 prints "250".
			SP.KI(((member.Trophies < 0) ? 0 : member.Trophies).ToString("D"));
		}

		public void JKF(float t)
		{
		}

		public void EKF()
		{
		}
	}
}
