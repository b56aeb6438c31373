using System;

namespace Com.IxlaVex.Rope {
	/// <summary>
	/// A time-limited offer: the gift it holds, when it ends, and whether it can be claimed.
	/// Show raises Shown for whoever presents the offer's purchase.
	/// </summary>
	public sealed class OfferState {
		public GiftStatus Gift;
		public DateTime EndTime;
		public bool IsReadyToClaim;

		public event Action Shown;

		/// <summary>
		/// Seconds until the offer ends, never below zero.
		/// </summary>
		public double GetTimeLeft() {
			return Math.Max(0d, (EndTime - DateTime.UtcNow).TotalSeconds);
		}

		public void Show() {
			if (Shown != null) {
				Shown();
			}
		}

		public sealed class GiftStatus {
			public int PromoVariant;
			public string CharId;
			public string CharacterProductKey;
			public string GemsProductKey;
		}
	}
}
