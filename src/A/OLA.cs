/*
 * A coroutine wait timed with unscaled frame time, so it ends on schedule even when Time.timeScale
 * is 0.
 */
using UnityEngine;

namespace A {
	public sealed class OLA : CustomYieldInstruction {
		private float _duration;
		private float _elapsed;

		public override bool keepWaiting {
			get {
				this._elapsed += Time.unscaledDeltaTime;
				return this._elapsed < this._duration;
			}
		}

		public OLA(float seconds) => this._duration = seconds;
	}
}
