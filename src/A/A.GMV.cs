/*
 * Plays back a recorded run as a translucent ghost. The public append methods collect position,
 * death and rope samples. JV converts elapsed seconds into a fixed-step frame number plus a
 * fraction and calls AN. AN interpolates the position between the bracketing samples with a cubic
 * curve and replays rope and death events whose frame has been reached. Alpha grows with distance
 * from the followed transform, and once the last sample is passed the object deactivates and
 * reports Finished.
 */
#region using
using System;
using System.Collections.Generic;
using UnityEngine;
using Math = System.Math;
#endregion

namespace A
{
  public sealed class GMV : MonoBehaviour, TMV.CMV
  {

    /* Structs */
    [Serializable]
    public struct DeathSample
    {

      public int Frame;
      public Vector2 Position;

    }
    /// <summary>
    /// Frame counts fixed physics steps. Velocity supplies the curve tangents in AN.
    /// </summary>
    [Serializable]
    public struct PositionSample
    {

      public int Frame;
      public Vector2 Position;
      public Vector2 Velocity;
      public bool IsTouchingFloor;

    }
    [Serializable]
    public struct RopeSample
    {

      public TMV.EventTag Action;
      public int Frame;
      public Vector2 Position;

    }

    public Renderer I;
    public Renderer Z;
    public UKV BV;
    public TextMesh VV;
    public XUV NV;

    public bool Finished
    {
      get { return finished; }
      private set { finished = value; }
    }

    public bool Self
    {
      get { return self; }
      set { self = value; }
    }

    private int deathIndex;
    private int ropeIndex;
    private Vector2 cubicTerm;
    private Vector2 squareTerm;
    private Vector2 linearTerm;
    private Vector2 segmentStart;
    private float segmentStartFrame;
    private float segmentLength;
    private Transform target;
    private bool finished;
    private bool self;
    private List<PositionSample> positions = new List<PositionSample>();
    private List<DeathSample> deaths = new List<DeathSample>();
    private List<RopeSample> ropeEvents = new List<RopeSample>();
    /// <summary>
    /// Index of the sample that starts the current segment; it is -1 until the first segment is
    /// built.
    /// </summary>
    private int currentSample = -1;
    /// <summary>
    /// Distance at which the ghost reaches full opacity; nearer ghosts fade down to 5 percent of
    /// it.
    /// </summary>
    public float MV = 20f;

    /* Methods */

    public void JV(float time)
    {
      // Example: time 1.03 s with a 0.02 s step gives frame 51.5, so AN receives 51 and fraction
      // 0.5.
      float frame = time / Time.fixedDeltaTime;
      int wholeFrame = Mathf.FloorToInt(frame);
      AN(wholeFrame, frame - wholeFrame);
      // Distance is clamped to [MV*0.05, MV]. With MV 20, alpha runs from 0.05 at 1 unit or closer
      // up to 1 at 20 units or more. Without a target the distance is 0, so alpha is 0.05.
      float fade = Mathf.Clamp(DistanceToTarget(), MV * 0.05f, MV) / MV;
      ApplyFade(fade);
    }

    public void BN(Mesh mesh, NXV character, bool variant)
    {
      Sprite sprite = character.KN(variant);
      I.material.mainTexture = sprite.texture;
      Material material = Z.material;
      FXV sheet = character.XN(variant);
      material.mainTexture = sheet.UV();
      material.SetFloat("_Alpha", 0f);
      Z.GetComponent<MeshFilter>().sharedMesh = mesh;
      BV.BV.sharedMaterial.SetColor("_Outline", Color.clear);
    }

    public void VN(Transform followed)
    {
      target = followed;
    }

    private float DistanceToTarget()
    {
      float distance = target != null ? Vector2.Distance(transform.position, target.position) : 0f;
      return distance;
    }

    private void ApplyFade(float alpha)
    {
      // The Self ghost is drawn at half this alpha, and the BV outline at 0.4 of the result.
      if (Self) { alpha *= 0.5f; }

      Color tint = Color.white;
      Color labelColor = VV.color;
      tint.a = alpha;
      labelColor.a = alpha;
      Z.sharedMaterial.SetFloat("_Alpha", alpha);
      I.sharedMaterial.color = tint;
      BV.BV.sharedMaterial.SetFloat("_Alpha", alpha * 0.4f);
      VV.color = labelColor;
    }

    public void GV(int frame, Vector2 position, Vector2 velocity, bool touchingFloor)
    {
      PositionSample sample = new PositionSample
      {
        Frame = frame,
        Position = position,
        Velocity = velocity,
        IsTouchingFloor = touchingFloor
      };
      positions.Add(sample);
    }

    public void CV(int frame, Vector2 position)
    {
      DeathSample sample = new DeathSample
      {
        Frame = frame,
        Position = position
      };
      deaths.Add(sample);
    }

    public void TV(int frame, Vector2 position)
    {
      RopeSample sample = new RopeSample
      {
        Action = TMV.EventTag.Z,
        Frame = frame,
        Position = position
      };
      ropeEvents.Add(sample);
    }

    public void WV(int frame)
    {
      RopeSample sample = new RopeSample
      {
        Action = TMV.EventTag.BV,
        Frame = frame
      };
      ropeEvents.Add(sample);
    }

    public void UV(int frame)
    {
      RopeSample sample = new RopeSample
      {
        Action = TMV.EventTag.VV,
        Frame = frame
      };
      ropeEvents.Add(sample);
    }

    public void AN(int frame, float fraction)
    {
      // Samples must be appended in frame order. Once currentSample points at the last sample this
      // block is skipped, and an empty list skips it too.
      if (currentSample < positions.Count - 1)
      {
        // Frame 0 forces the coefficients to be built even though no sample was passed.
        bool segmentChanged = frame == 0;
        // Advances past every sample whose frame has been reached. Reaching the last sample ends
        // playback: it hides the ghost, moves it 1000 units right, and returns before any events
        // are replayed this call.
        while (frame >= positions[currentSample + 1].Frame)
        {
          currentSample++;
          if (currentSample >= positions.Count - 1)
          {
            Finished = true;
            gameObject.SetActive(false);
            transform.position += Vector3.right * 1000f;
            return;
          }
          segmentChanged = true;
        }
        if (segmentChanged)
        {
          PositionSample from = positions[Math.Max(currentSample, 0)];
          PositionSample to = positions[Math.Max(currentSample, 0) + 1];
          float duration = (to.Frame - from.Frame) * Time.fixedDeltaTime;
          // Cubic Hermite form with tangents scaled by segment duration: p(t) = start + linear·t +
          // square·t² + cubic·t³. It hits from.Position at t 0 and to.Position at t 1, with
          // matching velocities at both ends.
          cubicTerm = 2f * (from.Position - to.Position) + (from.Velocity + to.Velocity) * duration;
          squareTerm = 3f * (to.Position - from.Position) - (2f * from.Velocity + to.Velocity) * duration;
          linearTerm = from.Velocity * duration;
          segmentStart = from.Position;
          segmentStartFrame = from.Frame;
          // At least 1, so two samples on the same frame cannot divide by zero.
          segmentLength = Math.Max(to.Frame - from.Frame, 1);
        }
        // Example: for a segment from frame 10 to 14, frame 11 with fraction 0.5 gives t = 1.5 / 4
        // = 0.375.
        float t = (frame + fraction - segmentStartFrame) / segmentLength;
        Vector2 position = segmentStart + (linearTerm + (squareTerm + cubicTerm * t) * t) * t;
        transform.position = position;
        BV.OV(position);
      }
      // Events are replayed in list order, each once, stopping at the first one later than the
      // current frame, so they must also be recorded in frame order.
      while (ropeIndex < ropeEvents.Count)
      {
        RopeSample sample = ropeEvents[ropeIndex];
        if (sample.Frame > frame)
        {
          break;
        }
        ropeIndex++;
        switch (sample.Action)
        {
          case TMV.EventTag.Z:
            BV.RV(sample.Position);
            break;
          case TMV.EventTag.BV:
            BV.HV();
            break;
          case TMV.EventTag.VV:
            BV.QV();
            break;
        }
      }
      while (deathIndex < deaths.Count)
      {
        DeathSample death = deaths[deathIndex];
        if (death.Frame > frame) { break; }
        deathIndex++;
        // Each death spawns its own NV instance at the recorded position and calls Z on it.
        XUV effect = Instantiate(NV, death.Position, Quaternion.identity) as XUV;
        effect.Z();
      }
    }
  }
}
