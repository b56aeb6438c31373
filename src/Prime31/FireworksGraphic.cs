/*
 * Draws a UI firework burst as one mesh of particle quads and animates it by writing a normalized
 * _SimulationTime to its own copy of the material. Trigger sets the clock to minus Delay and
 * activates the object. Update waits out the delay, then on the first frame past zero plays the
 * sound, reseeds the mesh and fires the flash. It advances to LifeTime, calls the completion
 * callback, and deactivates the object on the frame after that.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Prime31
{
	public sealed class FireworksGraphic : Graphic
	{
		public Animator FlashAnimator;
		public float Delay;

		private float Elapsed;
		private Action OnComplete;
		private bool IsFinished;
		private bool HasExploded;
		private AudioManager Audio;

		public int ParticleCount = 20;
		public float LifeTime = 1f;
		public float MaxDistance = 500f;
		public float ParticleScale = 15f;

		public override Texture mainTexture
		{
			get { return material.mainTexture; }
		}

		protected override void Start()
		{
			Audio = A.ReferenceRegistry.Find<AudioManager>();
			RebuildMesh();
			base.Start();
		}

		[ContextMenu("Trigger")]
		private void TriggerFromMenu()
		{
			Trigger(null);
		}

		public void Trigger(Action onComplete)
		{
			// A negative start holds the burst back; with Delay 0.3 it explodes about 0.3 seconds
			// after Trigger.
			Elapsed = -Delay;
			OnComplete = onComplete;
			IsFinished = false;
			HasExploded = false;
			material.SetFloat("_SimulationTime", 0f);
			gameObject.SetActive(true);
		}

		[UsedImplicitly]
		private void Update()
		{
			if (IsFinished)
			{
				gameObject.SetActive(false);
				return;
			}

			// The end frame pins time at 1 and fires the callback; the object is deactivated only
			// on the next Update.
			if (Elapsed >= LifeTime)
			{
				IsFinished = true;
				material.SetFloat("_SimulationTime", 1f);
				if (OnComplete != null)
				{
					OnComplete();
					OnComplete = null;
				}
				return;
			}

			if (Elapsed >= 0f)
			{
				if (!HasExploded)
				{
					Audio.PlayOneShot(SoundType.FireworksExplosion);
					// Reseeding on every burst gives each trigger new random directions and
					// distances.
					RebuildMesh();
					FlashAnimator.GetComponent<Image>().color = color;
					FlashAnimator.SetTrigger("Flash");
					HasExploded = true;
				}

				material.SetFloat("_SimulationTime", Elapsed / LifeTime);
			}

			// Clamping to LifeTime makes the end check above match exactly, instead of
			// overshooting on a long frame.
			Elapsed = Mathf.Min(LifeTime, Elapsed + (float)GameTime.Current.DeltaTime);
		}

		[ContextMenu("Rebuild Mesh")]
		public void RebuildMesh()
		{
			Mesh mesh = new Mesh();
			// Vertex positions stay at zero. Each particle's data lives elsewhere: the quad's unit
			// coordinates are in the normals, its rotated corner offsets in UV0 and its velocity
			// in UV1.
			Vector3[] vertices = new Vector3[ParticleCount * 4];
			List<Vector3> normals = new List<Vector3>();
			List<Vector2> velocities = new List<Vector2>();
			List<Vector2> corners = new List<Vector2>();
			List<int> triangles = new List<int>();

			for (int i = 0; i < ParticleCount; i++)
			{
				float angle = UnityEngine.Random.Range(0f, Mathf.PI * 2f);
				float sin = Mathf.Sin(angle);
				float cos = Mathf.Cos(angle);

				// These are the corners of a square at (±1, ±1), rotated by the same angle as the
				// particle's travel direction.
				corners.Add(new Vector2(-cos + sin, -sin - cos));
				corners.Add(new Vector2(cos + sin, sin - cos));
				corners.Add(new Vector2(cos - sin, sin + cos));
				corners.Add(new Vector2(-cos - sin, -sin + cos));

				normals.Add(new Vector3(0f, 0f));
				normals.Add(new Vector3(1f, 0f));
				normals.Add(new Vector3(1f, 1f));
				normals.Add(new Vector3(0f, 1f));

				// The travel length is uniform between 0 and MaxDistance along the chosen angle.
				float distance = UnityEngine.Random.Range(0f, MaxDistance);
				Vector2 velocity = new Vector2(cos * distance, sin * distance);
				velocities.Add(velocity);
				velocities.Add(velocity);
				velocities.Add(velocity);
				velocities.Add(velocity);

				triangles.Add(i * 4);
				triangles.Add(i * 4 + 1);
				triangles.Add(i * 4 + 2);
				triangles.Add(i * 4 + 2);
				triangles.Add(i * 4 + 3);
				triangles.Add(i * 4);
			}

			mesh.SetVertices(new List<Vector3>(vertices));
			mesh.SetNormals(normals);
			mesh.SetUVs(0, corners);
			mesh.SetUVs(1, velocities);
			mesh.SetTriangles(triangles, 0);
			// The bounds are a fixed 1000-unit box around the origin rather than being computed
			// from the zeroed vertices.
			mesh.bounds = new Bounds(Vector3.zero, Vector3.one * 1000f);
			canvasRenderer.SetMesh(mesh);

			// Copying the material keeps the colour, scale and lifetime settings on this instance
			// only; each rebuild copies the previous copy.
			material = new Material(material);
			material.SetColor("_Color", color);
			material.SetFloat("_ParticleScale", ParticleScale);
			material.SetFloat("_LifeTime", LifeTime);
			material.SetFloat("_SimulationTime", 0f);
		}
	}
}
