/*
 * Static math helpers for Unity and a few MonoBehaviour coroutine extensions. The helpers cover
 * range mapping with and without clamping, finding the point on a ray at a given z, layered Perlin
 * noise, 2D perpendiculars, signed angles and line intersection. The extensions run callbacks and
 * real-time waits on the given behaviour's coroutines.
 */
using UnityEngine;

namespace A {
  public static class Fun {
    /// <summary>
    /// Maps value from range [fromA, toA] to range [fromB, toB] without clamping.
    /// </summary>
    public static float Map(float value, float fromA, float toA, float fromB, float toB) {
      // The ratio is 0 at fromA and 1 at toA, and it may leave that range. For example, value 5
      // mapped from [0,10] to [100,200] gives 150, and value 20 gives 300.
      var ratio = (value - fromA) / (toA - fromA);

      return fromB + (ratio * (toB - fromB));
    }

    /// <summary>
    /// Same as Fun.Map, but also clamps to [fromB, toB].
    /// </summary>
    public static float MapCapped(float value, float fromA, float toA, float fromB, float toB) {
      // The ratio is clamped, not the result, so the output stays between fromB and toB even when
      // toB is smaller than fromB.
      var ratio = Mathf.Clamp01((value - fromA) / (toA - fromA));

      return fromB + (ratio * (toB - fromB));
    }

    /// <summary>
    /// Calculates ratio.
    /// </summary>
    public static float MapRatio(float value, float fromA, float fromB) {
      // For example, value 15 between 10 and 20 gives 0.5, and value 25 gives 1.
      return Mathf.Clamp01((value - fromA) / (fromB - fromA));
    }

    /// <summary>
    /// Returns the point on the ray at given z.
    /// </summary>
    public static Vector3 ToWorldPoint(Ray ray, float z = 0.0f) {
      var d = z - ray.origin.z;
      // The multiplier is the z distance divided by the direction's z. For example, origin z -10,
      // target z 0 and direction z 2 give 5. When direction z is near zero the multiplier is 1, so
      // the result is origin plus direction and need not lie at z.
      var m = Mathf.Approximately(ray.direction.z, 0.0f) ? 1.0f : d / ray.direction.z;

      return ray.origin + (ray.direction * m);
    }

    internal static Vector2 MapCapped(float value, float fromA, Vector2 fromB, int toA, Vector2 toB) {
      var ratio = Mathf.Clamp01((value - fromA) / (toA - fromA));

      return fromB + (ratio * (toB - fromB));
    }

    /// <summary>
    /// Computes a 1-dimensional fractal value for certain x value.
    /// </summary>
    public static float GetFractal(float x, int layers, float divisor) {
      var value = 0.0f;

      for (var current = 0; current < layers; current++) {
        // Octave n samples at frequency 2^n and is weighted by (1/divisor)^n after centring the
        // noise on zero. With divisor 2 the weights are 1, 0.5 and 0.25. A layer count of zero or
        // less gives 0.
        float u = 1 << current;
        var signal = Mathf.PerlinNoise(x * u, 0.0f);

        value += (signal - 0.5f) * Mathf.Pow(1.0f / divisor, current);
      }

      return value;
    }

    internal static Vector2 Perp(Vector2 p1, Vector2 p2) {
      var v = (p2 - p1).normalized;
      return Perp(v);
    }

    internal static Vector2 Perp(Vector2 v) {
      // Turns a quarter: (1,0) becomes (0,1). CCPerp turns the other way, so (1,0) becomes (0,-1).
      return new Vector2(-v.y, v.x);
    }

    internal static Vector2 CCPerp(Vector2 v) {
      return new Vector2(v.y, -v.x);
    }

    internal static float AngleTo(Vector3 v1, Vector3 v2) {
      var angle = Vector3.Angle(v1, v2);

      // The z of the cross product picks the sign, so vectors in the xy plane give -180 to 180.
      if (Vector3.Cross(v1, v2).z < 0.0f) {
        angle = -angle;
      }

      return angle;
    }

    /// <summary>
    /// Attempts to find intersection of two lines in unoptimized parametric form.
    /// </summary>
    /// <param name="result">Intersection if found.</param>
    internal static bool LineCast(Vector2 o1, Vector2 d1, Vector2 o2, Vector2 d2, out Vector2 result) {
      // Each det is a 2D cross product. The intersection P satisfies cross(P,d1)=det1 and
      // cross(P,d2)=det2. When det3 is zero the directions are parallel, and the method returns
      // false with a zero vector.
      var det1 = (o1.x * d1.y) - (o1.y * d1.x);
      var det2 = (o2.x * d2.y) - (o2.y * d2.x);
      var det3 = (d1.x * d2.y) - (d1.y * d2.x);

      if (Mathf.Approximately(det3, 0.0f)) {
        result = new Vector2();
        return false;
      }

      result = new Vector2(
          (det2 * d1.x) - (det1 * d2.x),
          (det2 * d1.y) - (det1 * d2.y)) / det3;

      return true;
    }
  }

  internal static class MonoBehaviourExtensions {
    public static void Invoke(this MonoBehaviour self, System.Action a) {
      self.StartCoroutine(Coroutines.Invoke(a));
    }

    public static void Invoke(this MonoBehaviour self, float t, System.Action a) {
      self.StartCoroutine(Coroutines.Invoke(t, a));
    }

    public static void DelayChained(this MonoBehaviour self, float waitSec, System.Collections.IEnumerator it) {
      self.Invoke(waitSec, () => self.StartCoroutine(it));
    }

    public static Coroutine Yield(this MonoBehaviour self, float waitSec) {
      return self.StartCoroutine(Yield(waitSec));
    }

    private static System.Collections.IEnumerator Yield(float v) {
      var now = System.DateTime.UtcNow.Ticks;
      // A tick is 100 ns, so seconds times 1e7 gives ticks. The loop yields each frame until then
      // in real time, ignoring Time.timeScale.
      var until = now + (long) (v * 1e7);

      while(until > System.DateTime.UtcNow.Ticks) {
        yield return null;
      }
    }
  }
}
