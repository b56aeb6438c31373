/*
 * Subscription-activated dialog whose only behaviour is playing the collect_valuable sound through
 * MasterAudio each time it is enabled.
 */
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class TGF : ORA
	{
		[SerializeField, UsedImplicitly]
		private LHA CF;
		public override string TrackingId
		{
			get
			{
				return "SubscriptionActivated";
			}
		}
		public override LHA Frame
		{
			get
			{
				return this.CF;
			}
		}
		[UsedImplicitly]
		private void OnEnable()
		{
			MasterAudio.PlaySoundAndForget("collect_valuable", 1f, new float?(), 0f, null);
		}
	}
}
