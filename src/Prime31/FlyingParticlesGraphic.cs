/*
 * Flies up to MaxParticles sprite quads from a random spawn area towards Target. The mesh holds
 * each particle's spawn point and launch delay, while a private material copy receives the target,
 * the scales and a normalized _SimulationTime. Play initializes lazily, picks the count, derives
 * the sound spacing, and rebuilds the mesh only when the count or duration changed or a rebuild is
 * forced. Update then advances time, plays emit and arrive sounds and stops after EmitDuration
 * plus FlightTime. The static vertex lists are shared by all instances and cleared on every build.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Prime31
{
	public sealed class FlyingParticlesGraphic : Graphic
	{
		public Sprite ParticleSprite;
		public float RotationRange;
		public Vector2 SpawnArea;
		public Transform Target;

		private int ActiveCount;
		private float EmitDuration;
		private float Elapsed;
		private float SoundInterval;
		private float EmitSoundTimer;
		private float ArriveSoundTimer;
		private bool IsPlaying;
		private bool IsMeshBuilt;
		private bool IsInitialized;
		private AudioManager Audio;

		public int MaxParticles = 20;
		public float FlightTime = 1f;
		[Range(0f, 5f)]
		public float StartScale = 1f;
		[Range(0f, 2f)]
		public float FinalScale = 1f;
		public Vector2 SizeRange = new Vector2(5f, 5f);
		public SoundType EmitSound = SoundType.None;
		public SoundType ArriveSound = SoundType.None;
		public bool PlayArriveSound = true;

		private static readonly List<Vector3> Vertices = new List<Vector3>(400);
		private static readonly List<int> Triangles = new List<int>(600);
		private static readonly List<Vector2> Uvs = new List<Vector2>(400);
		private static readonly List<Vector2> Corners = new List<Vector2>(400);
		private static readonly List<Vector4> Tangents = new List<Vector4>(400);

		public override Texture mainTexture
		{
			// Falls back to the built-in white texture when no sprite is assigned.
			get { return ParticleSprite == null ? s_WhiteTexture : ParticleSprite.texture; }
		}

		[UsedImplicitly]
		private void Update()
		{
			if (!IsPlaying || !IsMeshBuilt)
			{
				return;
			}

			// Measured in flight times, so the value passes 1 while later particles are still
			// flying. For example, EmitDuration 2 and FlightTime 1 run the value up to about 3.
			float simulationTime = Elapsed / FlightTime;
			material.SetFloat("_SimulationTime", simulationTime);

			// Stop resets the time to 0 and clears IsPlaying, so from the next frame Update
			// returns early.
			if (Elapsed > EmitDuration + FlightTime)
			{
				Stop();
			}

			float delta = (float)GameTime.Current.DeltaTime;
			Elapsed += delta;
			EmitSoundTimer += delta;
			ArriveSoundTimer += delta;

			// Arrive sounds begin once the first particle can have landed and repeat every
			// SoundInterval.
			if (Elapsed >= FlightTime && ArriveSoundTimer >= SoundInterval)
			{
				ArriveSoundTimer = 0f;
				if (PlayArriveSound)
				{
					Audio.PlayOneShot(ArriveSound);
				}
			}

			// Emit sounds are limited to the emission window.
			if (Elapsed <= EmitDuration && EmitSoundTimer >= SoundInterval)
			{
				EmitSoundTimer = 0f;
				Audio.PlayOneShot(EmitSound);
			}
		}

		private void Initialize()
		{
			// Runs once, through the first Play, or on every RebuildMesh call.
			material = new Material(material);
			Audio = Context.GetInstance<AudioManager>();
			IsInitialized = true;
		}

		public void Stop()
		{
			if (!IsPlaying)
			{
				return;
			}

			IsPlaying = false;
			material.SetFloat("_SimulationTime", 0f);
		}

		public void Play(float duration, int count = 0, float startScale = 1f, bool forceRebuild = false)
		{
			if (!IsInitialized)
			{
				Initialize();
			}

			material.SetFloat("_SimulationTime", 0f);
			StartScale = startScale;

			// A count of zero or less means MaxParticles; otherwise the count is capped. For
			// example, count 50 with MaxParticles 20 gives 20.
			int particleCount = count <= 0 ? MaxParticles : Mathf.Min(MaxParticles, count);

			// Spreads one sound per particle over the shorter of duration and FlightTime. For
			// example, 20 particles with duration 2 and FlightTime 1 give 0.05 seconds, and
			// duration 0.5 gives 0.025 seconds.
			if (duration > FlightTime)
			{
				SoundInterval = FlightTime / particleCount;
			}
			else
			{
				SoundInterval = duration / particleCount;
			}

			// The timers are preloaded to a full interval, so the first sound plays on the first
			// frame that qualifies.
			EmitSoundTimer = SoundInterval;
			ArriveSoundTimer = SoundInterval;

			// Durations within 0.01 seconds count as unchanged. A change to StartScale alone does
			// not rebuild the mesh.
			if (forceRebuild || !IsMeshBuilt || ActiveCount != particleCount || Math.Abs(EmitDuration - duration) > 0.01f)
			{
				ActiveCount = particleCount;
				EmitDuration = duration;
				BuildMesh(EmitDuration);
			}

			// Expressed in flight times; for example, duration 2 with FlightTime 1 sends 2.
			material.SetFloat("_TotalDuration", EmitDuration / FlightTime);
			Elapsed = 0f;
			IsPlaying = true;
		}

		private void BuildMesh(float duration = 0f)
		{
			IsMeshBuilt = false;

			// Needs ParticleSprite, Target and a parent transform to be set.
			float aspect = ParticleSprite.rect.width / ParticleSprite.rect.height;
			// The target is converted into the parent's local space.
			Vector3 target = transform.parent.InverseTransformPoint(Target.position);
			material.SetVector("_FinalPosition", target);
			material.SetFloat("_FinalScale", FinalScale);
			material.SetFloat("_StartScale", StartScale);

			Mesh mesh = new Mesh();
			Vertices.Clear();
			Triangles.Clear();
			Uvs.Clear();
			Corners.Clear();
			Tangents.Clear();

			for (int i = 0; i < ActiveCount; i++)
			{
				// The first particle gets the largest delay; with 4 particles the delays are 0.75,
				// 0.5, 0.25 and 0. A duration shorter than FlightTime scales them down, so
				// duration 0.5 with FlightTime 1 makes the largest 0.375.
				float delay = (ActiveCount - 1f - i) / ActiveCount;
				if (duration > 0f && duration < FlightTime)
				{
					delay *= duration / FlightTime;
				}

				float width = SpawnArea.x;
				float height = SpawnArea.y;
				// X and y are random within SpawnArea, centred on the origin, and z carries the
				// delay.
				Vector3 start = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f) * width, UnityEngine.Random.Range(-0.5f, 0.5f) * height, delay);
				Vertices.Add(start);
				Vertices.Add(start);
				Vertices.Add(start);
				Vertices.Add(start);

				Triangles.Add(i * 4);
				Triangles.Add(i * 4 + 1);
				Triangles.Add(i * 4 + 2);
				Triangles.Add(i * 4 + 2);
				Triangles.Add(i * 4 + 3);
				Triangles.Add(i * 4);

				Uvs.Add(new Vector2(0f, 0f));
				Uvs.Add(new Vector2(1f, 0f));
				Uvs.Add(new Vector2(1f, 1f));
				Uvs.Add(new Vector2(0f, 1f));

				float size = UnityEngine.Random.Range(SizeRange.x, SizeRange.y);
				// Width is stretched by the sprite's aspect; for example, size 5 with aspect 2
				// gives half-extents of 10 by 5.
				Corners.Add(new Vector2(-size * aspect, -size));
				Corners.Add(new Vector2(size * aspect, -size));
				Corners.Add(new Vector2(size * aspect, size));
				Corners.Add(new Vector2(-size * aspect, size));

				// Each particle's random rotation in ±RotationRange is stored in the tangent's w
				// component.
				Vector4 rotation = new Vector4(0f, 0f, 0f, UnityEngine.Random.Range(-RotationRange, RotationRange));
				Tangents.Add(rotation);
				Tangents.Add(rotation);
				Tangents.Add(rotation);
				Tangents.Add(rotation);
			}

			mesh.SetVertices(Vertices);
			mesh.SetUVs(0, Uvs);
			mesh.SetUVs(1, Corners);
			mesh.SetTangents(Tangents);
			mesh.SetTriangles(Triangles, 0);
			mesh.bounds = new Bounds(target, Vector3.one);
			canvasRenderer.SetMesh(mesh);

			IsMeshBuilt = true;
		}

		[ContextMenu("Rebuild Mesh")]
		public void RebuildMesh()
		{
			// Uses MaxParticles and no delay scaling. Because Initialize runs again, it also makes
			// another material copy.
			Initialize();
			ActiveCount = MaxParticles;
			BuildMesh(0f);
		}
	}
}
