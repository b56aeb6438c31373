/*
 * Records a run as a compact byte stream, plays it back as a ghost, and drives the surrounding
 * level flow. VFO.XO is called once per fixed step and appends tagged events to a byte list:
 * snapshots of position, velocity and floor contact, plus rope and death events. VFO.HO later
 * parses that list and hands each event to an NFO receiver. PFO is one receiver: it buffers the
 * events, then DY/KY advance by time, moving along a cubic Hermite curve between snapshots and
 * replaying deaths and rope actions in frame order. AFO is another receiver that finds when the
 * path first reaches a given x. GFO keeps a timed position history to rewind to, LFO spawns,
 * respawns and finishes the player, and the smaller components handle bumpers, nearest collider
 * points, visibility rendering and clone placement.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace A
{
	/// <summary>
	/// Receives decoded events into three lists and replays them; the cursors only move forward, so
	/// replay expects each list in nondecreasing frame order, as HO delivers it.
	/// </summary>
	public sealed class PFO : MonoBehaviour, VFO.NFO
	{
		/// <summary>
		/// Velocity is per second, since WriteSnapshot divides the per-frame delta by
		/// fixedDeltaTime.
		/// </summary>
		[Serializable]
		public struct PositionSample
		{
			public int Frame;
			public Vector2 Position, Velocity;
			public bool IsTouchingFloor;
		}

		[Serializable]
		public struct DeathSample
		{
			public int Frame;
			public Vector2 Position;
		}

		[Serializable]
		public struct RopeSample
		{
			public VFO.EventTag Action;
			public int Frame;
			public Vector2 Position;
		}

		/// <summary>
		/// Set once playback reaches the last position sample.
		/// </summary>
		public bool Finished
		{
			get;
			private set;
		}

		/// <summary>
		/// When true, SetFade halves every alpha.
		/// </summary>
		public bool Self
		{
			get;
			set;
		}

		public Renderer Z;
		public Renderer I;
		public SUO CO;
		public TextMesh OO;
		public NIO YO;

		/// <summary>
		/// Index of the next death and rope event not yet replayed.
		/// </summary>
		private int deathIndex, ropeIndex;
		private List<PositionSample> positionSamples = new List<PositionSample>();
		private List<DeathSample> deathSamples = new List<DeathSample>();
		private List<RopeSample> ropeSamples = new List<RopeSample>();
		/// <summary>
		/// -1 means no segment boundary has been crossed yet; KY then uses the segment between
		/// samples 0 and 1.
		/// </summary>
		private int sampleIndex = -1;

		/// <summary>
		/// JO is the distance at which the fade reaches full opacity; XO is the time in seconds
		/// before the aura shows.
		/// </summary>
		public float JO = 20;
		public float XO = 1.5f;

		/// <summary>
		/// Coefficients of the current segment's cubic, rebuilt only when the segment changes.
		/// </summary>
		private Vector2 cubicA, cubicB, cubicC, cubicD;
		private float segmentStart, segmentLength;

		private Transform followTarget;
		private JXO effects;
		private GameObject aura;
		private ParticleSystem auraEmitter;
		/// <summary>
		/// Fixed frames after a death during which the aura is not re-created.
		/// </summary>
		private int auraCooldown;

		/// <summary>
		/// Converts seconds to fractional fixed frames, e.g. time 1.23 with a 0.02 step gives 61.5,
		/// so intFrame 61 and subFrame 0.5. The alpha is the clamped distance divided by JO: with
		/// JO 20, a distance of 4 gives 0.2, no target gives the 0.05 floor, and anything beyond 20
		/// gives 1.
		/// </summary>
		public void DY(float time)
		{
			var frame = time / Time.fixedDeltaTime;
			var intFrame = Mathf.FloorToInt(frame);

			KY(intFrame, frame - intFrame);

			var kFactor = Mathf.Clamp(DistanceToTarget(), JO * .05f, JO) / JO;

			var auraFactor = kFactor;
			SetFade(auraFactor);

			if (aura != null)
				aura.SetActive(time > XO);
			// Emission is only switched on here, never off; GY and DetachAura turn it off.
			if (auraEmitter != null)
			{
				if (!auraEmitter.emission.enabled && time > XO)
				{
					var em = auraEmitter.emission;
					em.enabled = true;
				}
			}
		}

		/// <summary>
		/// Sets textures and mesh, starts the body alpha at 0 and the outline clear, then spawns
		/// the aura with emission off until DY passes XO.
		/// </summary>
		public void GY(Mesh mesh, SJO style, JXO effectsPair, bool frontMask)
		{
			var corpse = style.MY(frontMask);
			this.Z.material.mainTexture = corpse.texture;
			var newMaterial = I.material;
			newMaterial.mainTexture = style.TY(frontMask).BO();
			newMaterial.SetFloat("_Alpha", 0);
			I.GetComponent<MeshFilter>().sharedMesh = mesh;
			CO.CO.sharedMaterial.SetColor("_Outline", Color.clear);

			effects = effectsPair;
			SpawnAura();

			if (auraEmitter != null)
			{
				var em = auraEmitter.emission;
				em.enabled = false;
			}
		}

		/// <summary>
		/// Creates at most one aura at a time, parented without keeping its world position so it
		/// sits at its prefab offset.
		/// </summary>
		private void SpawnAura()
		{
			if (aura == null && effects != null)
			{
				var part = Instantiate(effects.RY);
				part.SetParent(transform, false);
				aura = part.gameObject;
				auraEmitter = aura.GetComponentInChildren<ParticleSystem>();
			}
		}

		/// <summary>
		/// Unparents the aura and lets its trail destroy itself once finished; the fields are
		/// cleared first so SpawnAura can build a new one.
		/// </summary>
		private void DetachAura()
		{
			if (aura == null)
				return;
			var part = aura;
			var emitter = auraEmitter;
			aura = null;
			auraEmitter = null;
			part.transform.SetParent(null);
			part.GetComponent<TrailRenderer>().autodestruct = true;
			if (emitter != null)
			{
				var em = emitter.emission;
				em.enabled = false;
			}
		}

		public void RY(Transform target)
		{
			followTarget = target;
		}

		private float DistanceToTarget()
		{
			return followTarget != null ? Vector2.Distance(transform.position, followTarget.position) : 0;
		}

		/// <summary>
		/// The rope alpha is 0.4 of the body alpha; the text keeps its own color and only takes the
		/// new alpha.
		/// </summary>
		private void SetFade(float factor)
		{
			if (Self)
				factor *= 0.5f;

			var oldCol = Color.white;
			var oldColo = OO.color;
			oldCol.a = factor;
			oldColo.a = factor;
			I.sharedMaterial.SetFloat("_Alpha", factor);
			Z.sharedMaterial.color = oldCol;
			CO.CO.sharedMaterial.SetFloat("_Alpha", factor * 0.4f);
			OO.color = oldColo;
		}

		/// <summary>
		/// ZY, PY, NY, AY and VY only append; nothing is replayed until KY runs.
		/// </summary>
		public void ZY(int frame, Vector2 position, Vector2 velocity, bool isTouchingFloor)
		{
			positionSamples.Add(new PositionSample() { Frame = frame, Position = position, Velocity = velocity, IsTouchingFloor = isTouchingFloor });
		}

		public void PY(int frame, Vector2 position)
		{
			deathSamples.Add(new DeathSample() { Frame = frame, Position = position });
		}

		/// <summary>
		/// NY, AY and VY store tags I, CO and OO, which KY maps to CO.DO, CO.GO and CO.SO.
		/// </summary>
		public void NY(int frame, Vector2 position)
		{
			ropeSamples.Add(new RopeSample() { Action = VFO.EventTag.I, Frame = frame, Position = position });
		}

		public void AY(int frame)
		{
			ropeSamples.Add(new RopeSample() { Action = VFO.EventTag.CO, Frame = frame });
		}

		public void VY(int frame)
		{
			ropeSamples.Add(new RopeSample() { Action = VFO.EventTag.OO, Frame = frame });
		}

		/// <summary>
		/// Works in three stages per call: deaths up to intFrame, then the interpolated position,
		/// then rope actions up to intFrame.
		/// </summary>
		public void KY(int intFrame, float subFrame)
		{
			// Each death at or before intFrame detaches the aura, blocks its return for 5 frames
			// and spawns a YO instance at the death position.
			while (deathIndex < deathSamples.Count)
			{
				var s = deathSamples[deathIndex];
				if (s.Frame > intFrame)
					break;
				deathIndex++;

				auraCooldown = 5;
				DetachAura();

				var p = Instantiate(YO, s.Position, Quaternion.identity) as NIO;
				p.I();
			}

			// With no samples, Count - 1 is -1 and this block is skipped entirely.
			if (sampleIndex < positionSamples.Count - 1)
			{
				// interpolate position acording to frame

				bool updateCoefficients = intFrame == 0;
				// Advances until intFrame lies before the next sample's frame; landing on the
				// final sample counts as the end of the run, so the ghost is deactivated and moved
				// 1000 units right.
				while (intFrame >= positionSamples[sampleIndex + 1].Frame)
				{
					sampleIndex++;
					if (sampleIndex >= positionSamples.Count - 1)
					{
						// Sentinel found : the game must stop
						Finished = true;
						gameObject.SetActive(false);
						// Hide the ghost player
						transform.position += Vector3.right * 1000;
						return;
					}
					updateCoefficients = true;
				}
				// Frame 0 forces a rebuild even when no boundary is crossed, so the first call
				// always has coefficients.
				if (updateCoefficients)
				{
					var s0 = positionSamples[Math.Max(sampleIndex, 0)];
					var s1 = positionSamples[Math.Max(sampleIndex, 0) + 1];
					float frameDelta = (s1.Frame - s0.Frame) * Time.fixedDeltaTime;
					// Hermite cubic p(t) = A t³ + B t² + C t + D with t in [0,1]; velocities are
					// scaled by the segment's length in seconds to become tangents, e.g. frames 10
					// to 20 at a 0.02 step give 0.2 s, so a velocity of (5,0) becomes the tangent
					// (1,0).
					cubicA = 2 * (s0.Position - s1.Position) + (s0.Velocity + s1.Velocity) * frameDelta;
					cubicB = 3 * (s1.Position - s0.Position) - (2 * s0.Velocity + s1.Velocity) * frameDelta;
					cubicC = s0.Velocity * frameDelta;
					cubicD = s0.Position;
					segmentStart = s0.Frame;
					// At least one frame, so two samples on the same frame cannot divide by zero.
					segmentLength = Math.Max(s1.Frame - s0.Frame, 1);
				}
				// For a segment starting at frame 60 with length 10, frame 61.5 gives t = 0.15;
				// the next line evaluates the cubic in Horner form.
				var sampleSubfact = (intFrame + subFrame - segmentStart) / segmentLength;
				var pos = cubicD + (cubicC + (cubicB + cubicA * sampleSubfact) * sampleSubfact) * sampleSubfact;

				transform.position = pos;
				CO.LO(pos);
				if (auraCooldown > 0)
					auraCooldown--;
				else
				{
					// The aura returns only after the cooldown and only if the segment's starting
					// tangent has squared length above 0.01.
					if (cubicC.sqrMagnitude > 0.01f)
						SpawnAura();
				}
			}

			// capture rope actions
			while (ropeIndex < ropeSamples.Count)
			{
				// Rope events are replayed in stored order; after the end-of-run return above,
				// none run in that call.
				var s = ropeSamples[ropeIndex];
				if (s.Frame > intFrame)
					break;
				ropeIndex++;

				switch (s.Action)
				{
					case VFO.EventTag.I:
						CO.DO(s.Position); break;
					case VFO.EventTag.CO:
						CO.GO(); break;
					case VFO.EventTag.OO:
						CO.SO(); break;
				}
			}
		}
	}

	/// <summary>
	/// Event stream format: one tag byte, a 24-bit little-endian frame, then zero, one or two
	/// vectors, each stored as two 24-bit integers in thousandths.
	/// </summary>
	[Serializable]
	[Renamable]
	public sealed class VFO
	{
		public enum EventTag : byte
		{
			Z = 0, // 8M Frame (ground 0x800000) + pos + velocity
			I = 1, // 8M Frame + pos
			CO = 2, // 8M Frame
			OO = 3, // 8M Frame
			YO = 4, // 8M Frame + pos
		}

		/// <summary>
		/// One method per event tag: ZY snapshot, PY death, NY rope event with position, AY and VY
		/// rope events without one.
		/// </summary>
		public interface NFO
		{
			void ZY(int frame, Vector2 position, Vector2 velocity, bool isTouchingFloor);
			void PY(int frame, Vector2 position);
			void NY(int frame, Vector2 position);
			void AY(int frame);
			void VY(int frame);
		}

		/// <summary>
		/// The byte constructor copies the given array into a new list.
		/// </summary>
		public List<byte> ZO;

		/// <summary>
		/// currentPosition is the latest sample, lastVelocity the per-frame delta to it,
		/// recordedPosition the position at the last snapshot, and lastPosition the
		/// previousPosition passed to the latest XO call.
		/// </summary>
		private Vector2 lastPosition, currentPosition, lastVelocity, recordedPosition;
		private bool touchingFloor;
		/// <summary>
		/// Starting at -1 makes the first XO call reach frame 0 and write the initial snapshot.
		/// </summary>
		private int frameCount = -1, lastSnapshotFrame = -1;

		public VFO(byte[] bytes)
		{
			ZO = new List<byte>(bytes);
		}

		public VFO()
		{
			ZO = new List<byte>();
		}

		public static string LO(VFO k)
		{
			return k != null ? Convert.ToBase64String(k.ZO.ToArray()) : string.Empty;
		}

		public void RO()
		{
		}

		/// <summary>
		/// Each case consumes exactly what its writer produced: 16 bytes for a snapshot, 10 for a
		/// death or rope-attach event, 4 for the others.
		/// </summary>
		public void HO(NFO output)
		{
			int position = 0;
			while (position < ZO.Count)
			{
				switch (ReadTag(ref position))
				{
					case EventTag.Z:
					{
						var frame = ReadInt24(ref position);

						var p = ReadVector(ref position);
						var v = ReadVector(ref position);

						// Bit 23 carries the floor flag; ReadInt24 sign-extends when it is set,
						// and the mask strips both. E.g. bytes 05 00 80 give touching true, frame
						// 5.
						var isTouching = (frame & (1 << 23)) != 0;
						frame &= 0x7FFFFF;

						output.ZY(frame, p, v, isTouching);
					}
					break;

					case EventTag.YO:
					{
						var frame = ReadInt24(ref position);

						var p = ReadVector(ref position);

						output.PY(frame, p);
					}
					break;

					case EventTag.I:
					{
						var frame = ReadInt24(ref position);

						var p = ReadVector(ref position);

						output.NY(frame, p);
					}
					break;

					case EventTag.CO:
					{
						var frame = ReadInt24(ref position);

						output.AY(frame);
					}
					break;

					case EventTag.OO:
					{
						var frame = ReadInt24(ref position);

						output.VY(frame);
					}
					break;
				}
			}
		}

		private EventTag ReadTag(ref int position)
		{
			return (EventTag)ZO[position++];
		}

		/// <summary>
		/// Little-endian with sign extension from bit 23, so FF FF FF reads as -1; the range is
		/// -8388608 to 8388607.
		/// </summary>
		private int ReadInt24(ref int position)
		{
			var low = ZO[position++];
			var mid = ZO[position++];
			var high = ZO[position++];
			uint n = (uint)((low | (mid << 8) | (high << 16)));
			return (int)(n < (1u << 23) ? n : (n | 0xFF000000));
		}

		/// <summary>
		/// Thousandths back to units, e.g. 1500 becomes 1.5.
		/// </summary>
		private Vector2 ReadVector(ref int position)
		{
			var x = ReadInt24(ref position);
			var y = ReadInt24(ref position);
			return new Vector2(x / 1000.0f, y / 1000.0f);
		}

		/// <summary>
		/// The first check runs before the state update, so it snapshots the previous frame,
		/// closing the old motion. It fires when the position vector's direction from the origin
		/// differs from the last snapshot's by more than 60 degrees (dot &lt; 0.5), when the
		/// velocity turns more than about 32 degrees (dot &lt; 0.85), or when floor contact flips.
		/// A zero velocity normalizes to zero, so its dot is 0 and counts as a change.
		/// </summary>
		public void XO(Vector2 previousPosition, Vector2 position, bool isTouchingFloor)
		{
			var velocity = position - currentPosition;
			var accChange = Vector2.Dot(recordedPosition.normalized, position.normalized) < .5f;
			var speedChange = Vector2.Dot(lastVelocity.normalized, velocity.normalized) < .85f;
			var touchChange = (touchingFloor != isTouchingFloor);

			if (frameCount > 0)
			{
				// Record a snapshot if direction or speed changed significantly
				if (accChange || speedChange || touchChange)
					WriteSnapshot();
			}

			frameCount++;
			lastPosition = previousPosition;
			currentPosition = position;
			lastVelocity = velocity;
			touchingFloor = isTouchingFloor;

			// This second check snapshots the new state on frame 0, after more than 100 frames
			// without one, or on a floor flip; a flip therefore writes two snapshots, one on each
			// side.
			if (frameCount == 0 || frameCount - lastSnapshotFrame > 100 || touchChange)
			{
				// Record a snapshot if too long since the last one
				WriteSnapshot();
			}
		}

		/// <summary>
		/// Rope events carry the current frame and never set the floor bit.
		/// </summary>
		public void FO(Vector2 position)
		{
			WriteTag(EventTag.I);
			WriteInt24(frameCount);
			WriteVector(position);
		}

		public void UO()
		{
			WriteTag(EventTag.CO);
			WriteInt24(frameCount);
		}

		public void TO()
		{
			WriteTag(EventTag.OO);
			WriteInt24(frameCount);
		}

		public void QO()
		{
			WriteSnapshot();
		}

		/// <summary>
		/// Death events store lastPosition, not the latest position.
		/// </summary>
		public void MO()
		{
			WriteTag(EventTag.YO);
			WriteInt24(frameCount);
			WriteVector(lastPosition);
		}

		private void WriteSnapshot()
		{
			WriteTag(EventTag.Z);
			// Bit 23 of the frame field holds the floor flag, so frames must stay below 2^23 to
			// keep it distinct.
			WriteInt24(frameCount | (touchingFloor ? (1 << 23) : 0));
			// Each snapshot stores the current position and the velocity per second, in the order
			// that HO reads them.
			WriteVector(currentPosition);
			WriteVector(lastVelocity / Time.fixedDeltaTime);
			recordedPosition = currentPosition;
			lastSnapshotFrame = frameCount;
		}

		private void WriteTag(EventTag tag)
		{
			ZO.Add((byte)tag);
		}

		/// <summary>
		/// Keeps only the low 24 bits, low byte first.
		/// </summary>
		private void WriteInt24(int value)
		{
			ZO.Add((byte)(value));
			ZO.Add((byte)(value >> 8));
			ZO.Add((byte)(value >> 16));
		}

		/// <summary>
		/// Clamping to ±8000 keeps value × 1000 within ±8,000,000, inside the signed 24-bit range;
		/// e.g. -3.25 is stored as -3250.
		/// </summary>
		private void WriteVector(Vector2 value)
		{
			WriteInt24(
				Mathf.RoundToInt(Mathf.Clamp(value.x, -8000, 8000) * 1000)
			);
			WriteInt24(
				Mathf.RoundToInt(Mathf.Clamp(value.y, -8000, 8000) * 1000)
			);
		}

		/// <summary>
		/// Decodes the whole stream with AFO; the result stays NaN if the path never reaches x.
		/// </summary>
		public float OY(float x)
		{
			var i = new AFO(x);
			HO(i);
			return i.FinishTime;
		}

		/// <summary>
		/// Time at the middle of the last recorded frame, e.g. 50 frames at 0.02 s give 0.99 s.
		/// </summary>
		public float YY()
		{
			return (frameCount - 0.5f) * Time.fixedDeltaTime;
		}

		/// <summary>
		/// Rebuilds each segment with the same cubic as PFO.KY and samples it at every integer
		/// frame; the first snapshot only seeds the state.
		/// </summary>
		public sealed class AFO : NFO
		{
			public float FinishTime
			{
				get;
				private set;
			}

			private readonly float finishX;

			private int lastFrame = -1;
			private Vector2 lastPosition, lastVelocity;

			public AFO(float x)
			{
				FinishTime = float.NaN;
				this.finishX = x;
			}

			public void ZY(int frame, Vector2 position, Vector2 velocity, bool isTouchingFloor)
			{
				// After the first crossing, later snapshots are ignored.
				if (!float.IsNaN(FinishTime))
					return;
				if (lastFrame >= 0)
				{
					// interpolate position acording to frame
					float frameDelta = (frame - lastFrame) * Time.fixedDeltaTime;
					var cubicA = 2 * (lastPosition - position) + (lastVelocity + velocity) * frameDelta;
					var cubicB = 3 * (position - lastPosition) - (2 * lastVelocity + velocity) * frameDelta;
					var cubicC = lastVelocity * frameDelta;
					var cubicD = lastPosition;

					var prevPoint = lastPosition;
					// The crossing frame is the first where the previous point is at or left of
					// finishX and this one at or right of it; the time adds LZY.CO's result for
					// finishX between their two x values to u - 1.
					for (int u = lastFrame + 1; u <= frame; ++u)
					{
						var sampleSubfact = (u - lastFrame) / (float)(frame - lastFrame);
						var k = cubicD + (cubicC + (cubicB + cubicA * sampleSubfact) * sampleSubfact) * sampleSubfact;
						if (float.IsNaN(FinishTime) && k.x >= this.finishX && prevPoint.x <= this.finishX)
						{
							FinishTime = (u - 1 + LZY.CO(this.finishX, prevPoint.x, k.x)) * Time.fixedDeltaTime;
						}
						prevPoint = k;
					}
				}
				lastFrame = frame;
				lastPosition = position;
				lastVelocity = velocity;
			}

			public void PY(int frame, Vector2 position)
			{
			}

			public void NY(int frame, Vector2 position)
			{
			}

			public void AY(int frame)
			{
			}

			public void VY(int frame)
			{
			}
		}
	}

	/// <summary>
	/// Keeps timed position samples so SO can rewind the clock to an earlier one.
	/// </summary>
	sealed class GFO
	{
		GFO.DFO initialSample;
		/// <summary>
		/// restoreTime starts at Int32.MinValue, so IsRecentlyRestored is false until the first SO
		/// call.
		/// </summary>
		float sinceLastSample, restoreTime = Int32.MinValue, time;
		FYY<GFO.DFO> history = new FYY<GFO.DFO>(20, true);

		public GFO(Vector2 position)
		{
			AO(position, Vector2.zero);
		}

		/// <summary>
		/// Clears the history and sets the fallback that SO returns when the history is empty.
		/// </summary>
		public void AO(Vector2 position, Vector2 velocity)
		{
			history.KO();
			initialSample = CreateSample(position, velocity);
			sinceLastSample = 0;
		}

		/// <summary>
		/// The clock always advances, but for 3 seconds after a restore nothing is stored;
		/// otherwise a sample is stored when check is true and more than 0.5 s have passed.
		/// </summary>
		public void VO(Vector2 position, Vector2 velocity, bool check)
		{
			time += Time.deltaTime;
			sinceLastSample += Time.deltaTime;
			if (IsRecentlyRestored)
				return;
			if (check && sinceLastSample > .5f)
			{
				history.SO(CreateSample(position, velocity));
				sinceLastSample = 0;
			}
		}

		bool IsRecentlyRestored { get { return time < restoreTime + 3; } }

		private GFO.DFO CreateSample(Vector2 position, Vector2 velocity)
		{
			return new GFO.DFO()
			{
				Z = position,
				I = velocity,
				CO = time
			};
		}

        /// <summary>
        /// Pops samples stamped within a second of the limit, e.g. at time 10 with no recent
        /// restore, any sample stamped 9 or later while RO returns it. It then rewinds the clock to
        /// the chosen sample's time; a repeated call within 3 s measures from that time, so each
        /// call steps further back.
        /// </summary>
        public GFO.DFO SO()
        {
			float limit = IsRecentlyRestored ? restoreTime : time;
			while (history.NO > 0 && history.RO().CO >= limit - 1f)
				history.DO();
			GFO.DFO result = (history.NO == 0) ? initialSample : history.RO();
			restoreTime = result.CO;
			time = restoreTime;
			return result;
		}

		public struct DFO
		{
			public Vector2 Z, I;
			public float CO;
		}
	}

	public sealed class SFO : PropertyAttribute
	{
	}

	/// <summary>
	/// SO must run before respawns or finishing, since it fills in the game services, camera rig,
	/// spawn point and finish line that the other members use.
	/// </summary>
	public sealed class LFO : MonoBehaviour
	{
		private HWO game;
		private MKO audioPlayer;
		private Vector2 spawnPoint;
		private VUO player;
		public GameObject YO;
		public NIO ZO;
		private float gameTime;
		private CFO cameraRig;
		private Color darkestColor;

		private bool firstJumpReported;
		private bool finished;
		private float finishLineX; // x-position of the finish line

		public void SO()
		{
			cameraRig = UnityEngine.Object.FindObjectOfType<CFO>();
			firstJumpReported = false;
			game = JZY.CO<HWO>();
			audioPlayer = JZY.CO<MKO>();
			// The Respawn-tagged object only marks the spawn point and is destroyed once read.
			GameObject gameObject = GameObject.FindWithTag("Respawn");
			spawnPoint = gameObject.transform.position;
			Destroy(gameObject);

            Camera cameraFrom = cameraRig.GetComponent<Camera>();
            TFO tfo = FindObjectOfType<TFO>();

			finishLineX = GameObject.FindWithTag("Finish").transform.position.x;

            tfo.WO(cameraFrom, FindObjectOfType<YUO>());
			MFO[] mfos = FindObjectsOfType<MFO>();
			this.darkestColor = Color.white;
			// Picks the lowest-grayscale color among both colors of every MFO, starting from
			// white; the player gets it on spawn.
			for (int i = 0; i < mfos.Length; i++)
			{
				var mfo = mfos[i];
				if (this.darkestColor.grayscale > mfo.Z.Color1.grayscale)
				{
					this.darkestColor = mfo.Z.Color1;
				}
				if (this.darkestColor.grayscale > mfo.Z.Color2.grayscale)
				{
					this.darkestColor = mfo.Z.Color2;
				}
			}
			SpawnPlayer();
			cameraRig.RO();
			cameraFrom.enabled = true;
		}

		public void LO()
		{
			gameTime = 0f;
			cameraRig.KO();
		}

		[UsedImplicitly]
		private void Update()
		{
			gameTime += Time.deltaTime;
			Shader.SetGlobalFloat("_GameTime", gameTime);
			// The first time the player passes x 0, the spawn point's x is moved to 0 for all
			// later respawns, and the event is reported once.
			if (!firstJumpReported)
			{
				if (player != null)
				{
					if (player.transform.position.x > 0f)
					{
						spawnPoint.x = 0f;
						firstJumpReported = true;
						VWO.OO(VWO.Category.Beginning, "Tutorial First Jump");
					}
				}
			}
		}

		[UsedImplicitly]
		private void FixedUpdate()
		{
			if (player != null)
			{
				// The finished flag keeps WO from running more than once.
				if (player.transform.position.x >= finishLineX && !this.finished)
				{
					WO();
				}
			}
		}

		private void SpawnPlayer()
		{
			GameObject gameObject = (GameObject)GameObject.Instantiate(this.YO, this.spawnPoint, Quaternion.identity);
			this.player = gameObject.GetComponent<VUO>();
			game.AO.LN();
			game.VO.NL();
            player.FP(darkestColor, game.AO.DN, game.VO.ZL);
            player.GO = true;
			cameraRig.Z = player.transform;
		}

		/// <summary>
		/// Spawns an NIO at the player's position, destroys the player and spawns a fresh one at
		/// spawnPoint.
		/// </summary>
		public void HO()
		{
			NIO @do = GameObject.Instantiate(ZO, player.transform.position, Quaternion.identity) as NIO;
			@do.I();
            cameraRig.LO(1f);
            UnityEngine.Object.Destroy(player.gameObject);
			SpawnPlayer();
		}

		public void WO()
		{
			finished = true;
			cameraRig.JO();
            audioPlayer.JO(SoundType.FinishRace);
            // CompleteLevel runs through WZY.Z with 1.5 passed in, after the finish sound starts.
            WZY.Z(this, 1.5f, CompleteLevel);
		}

		public void KO()
		{
			HO();
		}

		private void CompleteLevel()
		{
			game.LO.AL();
		}
	}

	public sealed class RFO : MonoBehaviour
	{
		AreaEffector2D effector;

		/// <summary>
		/// Sets a global-angle force of magnitude 40 on the effector, with the angle from LZY.NO
		/// applied to right and (7.5, 32.5).
		/// </summary>
		public void YO()
		{
			effector = GetComponent<AreaEffector2D>();
			effector.forceAngle = LZY.NO(Vector2.right, Vector2.up * 32.5f + Vector2.right * 7.5f);
			effector.forceMagnitude = 40;
			effector.drag = .5f;
			effector.angularDrag = .5f;
			effector.useGlobalAngle = true;
			GetComponent<MeshRenderer>().material.SetFloat("_Speed", -.5f);
		}
	}

	public sealed class HFO : MonoBehaviour
	{
		public Renderer I;
		public Texture CO, OO;
		public float Z = 30f;

		private MKO audioPlayer;

		[UsedImplicitly]
		private void Start()
		{
			audioPlayer = JZY.CO<MKO>();
		}

		/// <summary>
		/// Only collisions on layer VUO.HZ bounce the player.
		/// </summary>
		[UsedImplicitly]
		private void OnCollisionEnter2D(Collision2D other)
		{
			if (other.gameObject.layer == VUO.HZ)
			{
				audioPlayer.JO(SoundType.Bumper);
				var p = other.gameObject.GetComponentInParent<VUO>();
				var bump = -other.contacts[0].normal * Z;

				var v = p.CachedRigidBody.velocity;
				// Adds the incoming speed against the bump direction on top of the base impulse,
				// e.g. bump (0,30) with velocity (0,-10) gives 300/900 = 1/3 extra, so the impulse
				// is (0,40).
				p.CachedRigidBody.AddForce(bump + bump * Mathf.Max(0f, Vector2.Dot(bump, -v)) / bump.sqrMagnitude, UnityEngine.ForceMode2D.Impulse);
				p.TZ(1.55f);
				p.HP();

				I.material.mainTexture = OO;
				// The hit texture is swapped back by RestoreTexture after 0.07 s.
				WZY.Z(this, .07f, RestoreTexture);
			}
		}

		private void RestoreTexture()
		{
			I.material.mainTexture = CO;
		}
	}
	
	public sealed class WFO : MonoBehaviour
	{
		public Vector2[] Z;

		[UsedImplicitly]
		private void Awake()
		{
			CO();
		}

		public Vector2 I(Vector2 a)
		{
			var result = Z[0];
			var dist = Vector2.SqrMagnitude(a - result);

			for (int i = 1; i < Z.Length; ++i)
			{
				var p = Z[i];
				var d = Vector2.SqrMagnitude(a - p);
				if (d < dist)
				{
					result = p;
					dist = d;
				}
			}

			return result;
		}

		public void CO()
		{
			var collider = GetComponent<PolygonCollider2D>();
			if (collider == null)
			{
				Z = new Vector2[0];
				return;
			}

			var path = collider.GetPath(0);
            Z = new Vector2[path.Length];
            for (int i = 0; i < path.Length; ++i)
                Z[i] = transform.TransformPoint(path[i]);
		}
	}

	sealed class KFO : MonoBehaviour
	{
	}

	public sealed class JFO : MonoBehaviour
	{
		public Texture Z;
		public float I;
		public Color OO, ZO;
		[Range(0, 2)]
		public float CO = 1;
		[Range(0, 1)]
		public float YO = 0.5f;
		[Range(0, 1)]
		public float PO = 0.2f;
	}

	/// <summary>
	/// Renders a visibility map with two textures in turn: each LateUpdate draws into one while the
	/// material reads the other, so the material always sees the previous result.
	/// </summary>
	[ExecuteInEditMode]
	public sealed class XFO : MonoBehaviour
	{
		public Camera Z;
		public Camera I;
		public Transform CO;
		public Shader OO;
		public float YO;
		public RenderTexture ZO;
		public RenderTexture PO;

		private Material visibilityMaterial;
		private bool swapTargets;

		[UsedImplicitly]
		private void Awake()
		{
            swapTargets = false;
		    visibilityMaterial = CO.GetComponent<Renderer>().material;
		    // Two calls in Awake render into both textures, so neither starts empty.
		    LateUpdate();
		    LateUpdate();
		}

	    [UsedImplicitly]
	    private void LateUpdate()
        {
            // TXO.QO controls whether CO is shown at all; TXO.MO controls whether the map is
            // redrawn.
            if (!TXO.QO)
            {
                CO.gameObject.SetActive(false);
                return;
            }

            CO.gameObject.SetActive(true);
            if (!TXO.MO)
                return;

            visibilityMaterial.SetTexture("_VisibilityMap", swapTargets ? ZO : PO);
            // CO's viewport position is mapped to [-1,1], e.g. (0.75,0.5) becomes (0.5,0); the
            // matrix shifts it to the center and scales by YO.
            Vector3 viewportPoint = (Z.WorldToViewportPoint(CO.position) - new Vector3(0.5f, 0.5f, 0f)) * 2f;
			Matrix4x4 projectionMatrix = Matrix4x4.Scale(new Vector3(YO, YO, 1f)) * Matrix4x4.TRS(new Vector3(-viewportPoint.x, -viewportPoint.y, 0f), Quaternion.identity, Vector3.one);
			I.projectionMatrix = projectionMatrix * Z.projectionMatrix;

            I.targetTexture = swapTargets ? PO : ZO;
            I.RenderWithShader(OO, string.Empty);
            swapTargets = !swapTargets;
        }
	}

	public sealed class FFO : MonoBehaviour
	{
		public float Z;
		public Vector3 I, CO;

		/// <summary>
		/// True when the spacing Z is zero or negative.
		/// </summary>
		public bool OO
		{
			get
			{
				return Z <= 0f;
			}
		}

		/// <summary>
		/// Clones this object under the same parent, offset by a × Z along local x plus random
		/// jitter scaled per axis by I; rotation is randomized only when CO is nonzero, and the
		/// clone's name gets a appended.
		/// </summary>
		public void YO(int a)
		{
			GameObject gameObject = Instantiate(this.gameObject);
			gameObject.transform.parent = transform.parent;
			gameObject.transform.localPosition = transform.localPosition + new Vector3((float)a * Z, 0f, 0f) + Vector3.Scale(UnityEngine.Random.insideUnitSphere, I);
			if (CO != Vector3.zero)
				gameObject.transform.localEulerAngles = Vector3.Scale(UnityEngine.Random.insideUnitSphere, CO);
			gameObject.name = name + " (" + a + ")";
		}
	}

	public sealed class UFO : MonoBehaviour
	{
		public PUO Z;
		public PUO I;
		public BXO CO;
	}
}
