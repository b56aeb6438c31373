/*
 * A frame clock kept as a lazily created singleton MonoBehaviour. Each Update adds the UtcNow tick
 * difference since the last Update to a real-time total and, multiplied by Time.timeScale, to a
 * scaled total. An application pause stops the accumulation.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A {
  public sealed class TimeProvider : MonoBehaviour {
    /// <summary>
    /// Multiply ticks with this value to obtain time [sec].
    /// </summary>
    private const double TickToSec = 1e-7;

    /// <summary>
    /// Singleton.
    /// </summary>
    public static TimeProvider Instance {
      get {
        if (instance == null) {
          instance = FindObjectOfType<TimeProvider>();

          if (instance == null) {
            var go = new GameObject("TimeProvider");
            // Keeps the auto-created clock out of the hierarchy and out of saved scenes.
            go.hideFlags = HideFlags.HideInHierarchy | HideFlags.NotEditable | HideFlags.DontSave;
            instance = go.AddComponent<TimeProvider>();
          }
        }

        return instance;
      }
    }

    private static TimeProvider instance;
    private long computedTimeTicks;
    private long computedTimeTicksScaled;
    private long deltaTicks;
    private long deltaTicksScaled;
    private long lastTicks;
    private bool paused;

    /// <summary>
    /// Real time since the provider started, excluding application pauses.
    /// </summary>
    public double TimeSec {
      get { return computedTimeTicks * TickToSec; }
    }

    /// <summary>
    /// Time between last Update and previous Update.
    /// </summary>
    public double DeltaTime {
      get { return deltaTicks * TickToSec; }
    }

    public double ScaledTime {
      get { return computedTimeTicksScaled * TickToSec; }
    }

    public double ScaledDeltaTime {
      get { return deltaTicksScaled * TickToSec; }
    }

    [UsedImplicitly]
    private void Awake() {
      // A second provider removes only its component, not its GameObject.
      if (instance != null && instance != this) {
        Destroy(this);
        return;
      }

      instance = this;
      lastTicks = System.DateTime.UtcNow.Ticks;
    }

    [UsedImplicitly]
    private void Update() {
      if (paused) {
        return;
      }

      var now = System.DateTime.UtcNow.Ticks;
      deltaTicks = now - lastTicks;
      lastTicks = now;

      computedTimeTicks += deltaTicks;
      // Scaled ticks are truncated each frame; with timeScale 0 ScaledTime stops while TimeSec
      // keeps running.
      deltaTicksScaled = (long) (deltaTicks * Time.timeScale);
      computedTimeTicksScaled += deltaTicksScaled;
    }

    [UsedImplicitly]
    private void OnApplicationPause(bool paused) {
      this.paused = paused;

      if (!paused) {
        // Restarting from now on resume keeps the paused span out of the next delta.
        lastTicks = System.DateTime.UtcNow.Ticks;
      }
    }
  }
}
