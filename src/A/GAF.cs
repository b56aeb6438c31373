/*
 * Shows messages in seven lanes, each with its own queue and busy flag built in ZC. PC picks a
 * lane, queues the message and starts ShowLaneMessages for that lane unless it is already busy.
 * The coroutine shows one message at a time and waits on OLA between them. Other members keep the
 * counter label, marker position and stun state up to date.
 */
using System.Collections;
using System.Collections.Generic;
using GameLogic.Battle;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class GAF : ZKF
	{
		[UsedImplicitly]
		[SerializeField]
		private AYA counterLabel;


		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private UnityEngine.RectTransform markerTransform;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private GameObject stunIndicator;

		private List<bool> laneBusy = new List<bool>();
		private List<Queue<LKF>> laneQueues = new List<Queue<LKF>>();

		protected override void ZC()
		{
			base.ZC();
			for (int i = 0; i < 7; i++)
			{
				this.laneBusy.Add(false);
				this.laneQueues.Add(new Queue<LKF>());
			}
		}

		protected override void VC(int value)
		{
			base.VC(value);
			this.counterLabel.KI(string.Format("{0} / {1}", this.WF, this.TR));
		}

		public void UG()
		{
			Vector2 anchoredPosition = this.markerTransform.anchoredPosition;
			anchoredPosition.x = this.LF * this.EnemyInstance.UI;
			this.markerTransform.anchoredPosition = anchoredPosition;
		}

		protected override void PC(LKF message)
		{
			if (message.AA < 0)
			{
				// A negative lane becomes floor(EI / 2) plus CI / 1000 with integer division. For
				// example, EI 5 and CI 2500 give 2 + 2 = 4. The result must lie in 0 to 6, since
				// only seven lanes exist.
				message.AA = Mathf.FloorToInt(this.EnemyInstance.EI / 2f) + this.EnemyInstance.CI / 1000;
			}
			this.laneQueues[message.AA].Enqueue(message);
			this.ProcessLane(message.AA);
		}

		public override void MC(TaskTag target, CKF.LBA layout, bool immediate)
		{
			base.MC(target, layout, immediate);
			this.markerTransform.gameObject.SetActive(false);
			this.stunIndicator.SetActive(false);
		}

		private void ProcessLane(int lane)
		{
			// A busy lane is left alone, and the coroutine already running takes the new message
			// from the queue.
			if (this.laneBusy[lane])
			{
				return;
			}
			MXF.Z(this, this.ShowLaneMessages(lane), new TaskTag[0]);
		}

		private IEnumerator ShowLaneMessages(int lane)
		{
			while (this.laneQueues[lane].Count > 0)
			{
				// Once the object is inactive in the hierarchy, all pending messages in the lane
				// are discarded.
				if (!base.gameObject.activeInHierarchy)
				{
					this.laneQueues[lane].Clear();
					this.laneBusy[lane] = false;
					yield break;
				}
				this.laneBusy[lane] = true;
				LKF message = this.laneQueues[lane].Dequeue();
				if (message.IA && this.XF.ContainsKey(message.I) && XLF.HA.SA - this.XF[message.I] < 0.8f)
				{
					this.laneBusy[lane] = false;
					yield return null;
					if (this.laneBusy[lane])
					{
						yield break;
					}
					continue;
				}
				XKF entry = PoolManager.FA<XKF>(this.NA);
				Vector2 position = Vector2.zero;
				if (message.AA >= 0)
				{
					// For example, lane 4 with CI 2500 and EI 5 gives (0.5 + 4 - 5) * LF = -0.5 *
					// LF.
					position.x = (0.5f + message.AA - (this.EnemyInstance.CI / 1000f + this.EnemyInstance.EI / 2f)) * this.LF;
				}
				bool stacked = message.IA && !message.FA;
				RectTransform parent = stacked ? this.ZA : this.PA;
				// Stacked messages go under ZA and sit 60 units lower for each child already
				// there.
				if (stacked)
				{
					position += Vector2.down * (float)parent.childCount * 60f;
				}
				entry.NWI(parent, position, message, false);
				if (message.IA)
				{
					this.XF[message.I] = XLF.HA.SA;
				}
				yield return new OLA(message.JA);
			}
			this.laneBusy[lane] = false;
		}

		public void OG(bool stunned)
		{
			// Setting the same state again does nothing. Entering stun also disables JJ and calls
			// VH(false).
			if (this.Stunned == stunned)
			{
				return;
			}
			this.Stunned = stunned;
			this.stunIndicator.SetActive(stunned);
			this.JJ.enabled = !this.Stunned;
			if (this.Stunned)
			{
				this.VH(false);
			}
		}

		protected override void NC()
		{
			this.LA.maxValue = (float)this.TR;
		}
	}
}
