namespace A {
    using System;
    using JetBrains.Annotations;
    using UnityEngine;

    /// <summary>
    ///     Helps work-around Unity's frustrating time system that loses all semblance of track when the time scale
    ///     changes.
    /// </summary>
    ///
    /// <remarks>
    ///     Get and compare UnscaledTime and ScaledTime to check for time ticking since the last frame update.  These will
    ///     never reset.
    /// </remarks>
    public sealed class RealTime : MonoBehaviour {
        /// <summary>
        /// Only the first instance is kept. Later ones remove themselves in Awake.
        /// </summary>
        private static RealTime instance;

        private long unscaledTicks;

        public static RealTime Instance {
            get {
                return NLF.IA(ref instance);
            }
        }

        [UsedImplicitly]
        private void Awake() {
            if (instance != null && instance != this) {
                // Destroy(this) removes only this component, not its GameObject.
                Destroy(this);

                return;
            }

            instance = this;
            this.lastTicks = DateTime.UtcNow.Ticks;
        }

        private long scaledTicks;
        private long deltaTicks;
        private long scaledDeltaTicks;
        private long lastTicks;
        private bool paused;

        [UsedImplicitly]
        private void Update() {
            if (this.paused) {
                return;
            }

            // Uses wall-clock ticks (100 ns each), so time-scale changes affect only the scaled
            // total.
            long now = DateTime.UtcNow.Ticks;
            this.deltaTicks = now - this.lastTicks;
            this.lastTicks = now;

            this.unscaledTicks += this.deltaTicks;
            // The whole interval is scaled by the current timeScale. At timeScale 0, scaled time
            // stops while unscaled time keeps counting.
            this.scaledDeltaTicks = (long) (this.deltaTicks * Time.timeScale);
            this.scaledTicks += this.scaledDeltaTicks;
        }

        [UsedImplicitly]
        private void OnApplicationPause(bool paused) {
            this.paused = paused;

            if (!paused) {
                // Restarting from now keeps the paused span from arriving as one large delta.
                this.lastTicks = DateTime.UtcNow.Ticks;
            }
        }

        /// <summary>
        ///     Call to tell the RealTime object to update its values for the first frame or the desired frame.
        ///     Unnecessary in Awake()/Start().
        /// </summary>
        public void Resync() {
            OnApplicationPause(false);
        }

        public double UnscaledTime {
            get {
                // 1e-07 converts 100 ns ticks to seconds.
                return this.unscaledTicks * 1e-07;
            }
        }

        public double ScaledTime {
            get {
                return this.scaledTicks * 1e-07;
            }
        }

        public long FrameTimestampMilliseconds {
            get {
                // Subtracting the DateTime tick count of 1970-01-01 UTC and dividing by 10,000
                // gives Unix milliseconds of the last update.
                return (this.lastTicks - 621355968000000000L) / 10000;
            }
        }
    }
}
