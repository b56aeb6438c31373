using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// Particles flying from this object's position to a target, one sound per particle on
	/// arrival.
	/// </summary>
	public sealed class USA : Graphic
	{
		[UsedImplicitly] [SerializeField] private int maxParticles = 20;

		private Transform target;
		private Vector3 origin;
		private float time;
		private float duration;
		private int particleCount;
		private int arrived;
		private float startScale = 1f;
		private bool playArriveSound;
		private bool playing;

		/// <summary>The flight time of one particle.</summary>
		public float AA { get; set; }

		/// <summary>The sound group played when a particle arrives.</summary>
		public string FA { get; set; }

		public void NA(Transform flightTarget)
		{
			target = flightTarget;
		}

		/// <summary>
		/// Starts the flight of count particles (0 or less: the maximum) released over duration.
		/// </summary>
		public void ZA(float releaseDuration, int count, float scale, bool arriveSound, bool rebuild)
		{
			particleCount = count <= 0 ? maxParticles : Mathf.Min(maxParticles, count);
			duration = releaseDuration;
			startScale = scale;
			playArriveSound = arriveSound;
			origin = transform.position;
			time = 0f;
			arrived = 0;
			playing = true;
			if (rebuild)
			{
				SetVerticesDirty();
			}
		}

		[UsedImplicitly]
		private void Update()
		{
			if (!playing)
			{
				return;
			}
			time += Time.deltaTime;
			// Particle i leaves at i/count of the release time and lands AA later.
			float interval = particleCount > 0 ? duration / particleCount : 0f;
			while (arrived < particleCount && time >= arrived * interval + AA)
			{
				arrived++;
				if (playArriveSound && !string.IsNullOrEmpty(FA))
				{
					MasterAudio.PlaySoundAndForget(FA);
				}
			}
			if (arrived >= particleCount)
			{
				playing = false;
			}
			SetVerticesDirty();
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			if (!playing || target == null)
			{
				return;
			}
			float interval = particleCount > 0 ? duration / particleCount : 0f;
			Vector3 to = transform.InverseTransformPoint(target.position);
			Vector3 from = transform.InverseTransformPoint(origin);
			float half = 8f * startScale;
			for (int i = arrived; i < particleCount; i++)
			{
				float t = AA > 0f ? Mathf.Clamp01((time - i * interval) / AA) : 1f;
				if (time < i * interval)
				{
					continue;
				}
				Vector3 p = Vector3.Lerp(from, to, t);
				int start = vh.currentVertCount;
				UIVertex v = UIVertex.simpleVert;
				v.color = color;
				v.position = p + new Vector3(-half, -half); v.uv0 = new Vector2(0, 0); vh.AddVert(v);
				v.position = p + new Vector3(-half, half); v.uv0 = new Vector2(0, 1); vh.AddVert(v);
				v.position = p + new Vector3(half, half); v.uv0 = new Vector2(1, 1); vh.AddVert(v);
				v.position = p + new Vector3(half, -half); v.uv0 = new Vector2(1, 0); vh.AddVert(v);
				vh.AddTriangle(start, start + 1, start + 2);
				vh.AddTriangle(start + 2, start + 3, start);
			}
		}
	}
}
