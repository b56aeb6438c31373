/*
 * Moves a point from the owner toward a fixed far target, then swings and pulls it back. TD sends
 * owner.UD.OD a line from anchor to owner plus that point. YD starts the cycle and AD advances it
 * each frame; it stops when XD runs, either called directly or from AD once the point is back
 * within 1 unit. YD and XD both call owner.UD.XD. LocalPosition is relative to the owner's
 * position.
 */
using UnityEngine;

namespace A {
  public sealed class QJD {
    private DHD                  owner;
    private readonly Transform   anchor;
    private readonly Transform   ownerTransform;

    private float                maxDistance;
    private float                speed;

    private Vector2              localPosition;
    private bool                 active;
    private bool                 returning;

    /// <summary>
    /// Only sets the outward direction, diagonally up-right. The trip turns back once the length
    /// exceeds maxDistance.
    /// </summary>
    private readonly Vector2     outwardTarget = Vector2.one * 100f;

    public QJD (DHD owner, Transform anchor, float maxDistance, float speed) {
      this.owner          = owner;
      ownerTransform      = owner.transform;
      this.anchor         = anchor;
      this.maxDistance    = maxDistance;
      this.speed          = speed;
    }

    public Vector2 LocalPosition { get { return localPosition; } private set { localPosition = value; } }

    public bool Active { get { return active; } private set { active = value; } }

    public bool Returning { get { return returning; } private set { returning = value; } }

    public void YD () {
      LocalPosition = Vector2.zero;
      owner.UD.XD ();
      Returning     = false;
      Active        = true;
    }

    public void AD () {
      if (!Active)
        return;

      if (Returning) {
        // Returning rotates the point -30 degrees per second and scales its pull by a = 1 -
        // clamp01(1.5 * y of its direction). Example: y 0.4 gives 0.6 and a = 0.4. Straight up
        // gives a = 0, which only rotates; y ≤ 0 gives full speed.
        LocalPosition = Quaternion.Euler (0f, 0f, -30f * Time.deltaTime) * LocalPosition;
        var a = 1.0f - Mathf.Clamp01 (LocalPosition.normalized.y *1.5f);
        LocalPosition = Vector2.MoveTowards (LocalPosition, Vector2.zero, a * speed * Time.deltaTime);
        if (LocalPosition.magnitude < 1f)
          XD ();
        return;
      }

      LocalPosition   = Vector2.MoveTowards (LocalPosition, outwardTarget, speed * Time.deltaTime);
      if (LocalPosition.magnitude > maxDistance)
        Returning     = true;
    }

    public void TD () {
      if (!Active)
        return;
      
      owner.UD.OD ((Vector2) anchor.position, (Vector2) ownerTransform.position + LocalPosition);
    }
    
    public void XD () {
      Active        = false;
      owner.UD.XD ();
    }
  }
}
