/*
 * Draws a pooled beam as one textured quad that reaches up to a tracked YAF marker, then retracts
 * and fades. BA sets it up from its prefab and marker. Update checks the marker's session id each
 * frame, runs down a lifetime and returns the object to the pool at zero. OnPopulateMesh rebuilds
 * the quad from the marker's rectangle and the remaining lifetime.
 */
using GameLogic.Battle;
using AnimationSupport;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

namespace A
{
	public sealed class SAF : UnityEngine.UI.Graphic
	{
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private Sprite beamSprite;
		[UnityEngine.SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private float maxHeight = 500f;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private float heightPerIndex = 100f;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private float topMargin = 50f;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private float topOffset = 50f;

		[SerializeField]
		[UsedImplicitly]
		private float holdTime = 1f;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private float horizontalPadding;

		[UsedImplicitly]
		[SerializeField]
		private float fogDistanceThreshold = 200f;

		[UsedImplicitly]
		[SerializeField]
		private float tallFadeDuration = 0.3f;

		[UsedImplicitly]
		[SerializeField]
		private float baseFadeDuration = 0.6f;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		[Range(0f, 1f)]
		private float bottomOvershoot;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private float fadeDurationPerIndex;

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private float widthGrowth = 30f;

		[UnityEngine.SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private AnimationCurve widthCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

		[UnityEngine.SerializeField]
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private float topRise = 50f;

		[SerializeField]
		[UsedImplicitly]
		[Range(0f, 1f)]
		private float alphaMultiplier = 1f;

		private YAF target;

		private SAF poolPrefab;

		/// <summary>
		/// Copied from the marker in BA; if the marker's UniqueSessionId later differs, Update
		/// drops the marker.
		/// </summary>
		private int targetSessionId;

		private float lifetime;

		private float fadeDuration;

		private float extraFadeDuration;

		private Vector2 bottomLeft;

		private Vector2 topRight;

		private Vector4 outerUV;

		/// <summary>
		/// Scratch buffer for GetWorldCorners, shared by every instance.
		/// </summary>
		private static readonly Vector3[] corners = new Vector3[]
		{
			default(Vector3),
			default(Vector3),
			default(Vector3),
			default(Vector3)
		};

		public void BA(OWA assets, SAF prefab, YAF tracker, ElementType element, Vector3 position, int index)
		{
			this.target = tracker;
			this.poolPrefab = prefab;
			this.targetSessionId = tracker.UniqueSessionId;
			base.GetComponent<TintingDevice>().JA = "Element" + element;
			ChameleonUtil.JA(this, 0f);
			base.transform.position = position;
			// Lifetime is holdTime in seconds plus one unit that Update uses up at 1 /
			// fadeDuration per second. For example, holdTime 1 and fadeDuration 0.6 last 1.6
			// seconds of counting.
			this.lifetime = this.holdTime + 1f;
			this.outerUV = ((this.beamSprite != null) ? DataUtility.GetOuterUV(this.beamSprite) : new Vector4(0f, 0f, 1f, 1f));
			// Reads the prefab's maxHeight because this pooled instance's own value was
			// overwritten by its previous BA. With defaults, index 2 gives 500 + 200 = 700.
			this.maxHeight = prefab.maxHeight + (float)index * this.heightPerIndex;
			this.fadeDuration = this.baseFadeDuration;
			this.extraFadeDuration = (float)index * this.fadeDurationPerIndex;
		}

		protected override void Awake()
		{
			base.Awake();
			// Makes Graphic call the VertexHelper overload of OnPopulateMesh.
			base.useLegacyMeshGeneration = false;
		}

		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private void Update()
		{
			// A null poolPrefab means the beam is not in use, either before BA or after its return
			// to the pool.
			if (this.poolPrefab == null)
			{
				return;
			}
			if (this.target != null && this.target.UniqueSessionId != this.targetSessionId)
			{
				this.target = null;
			}
			base.SetVerticesDirty();
			if (this.target != null)
			{
				// While the marker is active, passes the larger of this graphic's alpha and the
				// marker's image alpha; otherwise passes 0.
				ChameleonUtil.JA(this, (this.target.gameObject.activeSelf ? Mathf.Clamp01(Mathf.Max(this.color.a, this.target.get_SA())) : 0f));
			}
			// The lifetime runs down only with no marker, or when the marker's DistanceToFog is
			// below fogDistanceThreshold; otherwise the beam holds.
			if (this.target == null || this.target.DistanceToFog < this.fogDistanceThreshold)
			{
				this.lifetime -= ((this.lifetime <= 1f) ? (Time.deltaTime / this.fadeDuration) : Time.deltaTime);
				if (this.lifetime <= 0f)
				{
					PoolManager.IA<SAF>(this, this.poolPrefab);
					this.poolPrefab = null;
				}
				else
				{
					ChameleonUtil.JA(this, Mathf.Clamp01(this.lifetime));
				}
			}
		}

		public override Texture mainTexture
		{
			get
			{
				return (this.beamSprite != null) ? this.beamSprite.texture : base.mainTexture;
			}
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			// Without a marker, the previous corners and fade duration stay in use.
			if (this.target != null)
			{
				this.target.RectTransform.GetWorldCorners(corners);
				// Corner 2 is the top-right one in GetWorldCorners order, moved into this rect's
				// local space.
				this.topRight = rectTransform.InverseTransformPoint(corners[2]);
				this.topRight.y = this.topRight.y + this.topOffset;
				this.topRight.x = this.topRight.x + this.horizontalPadding;
				this.bottomLeft = new Vector3(-this.topRight.x, Mathf.Max(0f, this.topRight.y - this.maxHeight));
				// A taller beam relative to maxHeight fades faster. For example, top 300 and
				// maxHeight 500 give bottom 0 and Lerp(0.6, 0.3, 0.6) = 0.42, plus the per-index
				// extra.
				this.fadeDuration = Mathf.Lerp(this.baseFadeDuration, this.tallFadeDuration, (this.topRight.y - this.bottomLeft.y) / this.maxHeight) + this.extraFadeDuration;
			}
			Color color = this.color;
			color.a *= this.alphaMultiplier;
			// Progress stays 0 through the hold and goes from 0 to 1 while the last lifetime unit
			// fades.
			float progress = 1f - Mathf.Clamp01(this.lifetime);
			float bottom = Mathf.Min(Mathf.Lerp(this.bottomLeft.y, this.topRight.y - this.topMargin, progress), this.topRight.y);
			// For example, bottomLeft.y 0, top 300, topMargin 50, progress 0.5 and bottomOvershoot
			// 0.2 give bottom = Lerp(0, 250, 0.5) = 125, then 125 - 175 * 0.2 = 90.
			bottom -= (this.topRight.y - bottom) * this.bottomOvershoot;
			float top = this.topRight.y + progress * this.topRise;
			float widen = this.widthCurve.Evaluate(progress) * this.widthGrowth;
			vh.Clear();
			// Vertices run bottom-left, top-left, top-right, bottom-right with matching outer UV
			// corners, forming two triangles.
			vh.AddVert(new Vector3(this.bottomLeft.x - widen, bottom), color, new Vector2(this.outerUV.x, this.outerUV.y));
			vh.AddVert(new Vector3(this.bottomLeft.x - widen, top), color, new Vector2(this.outerUV.x, this.outerUV.w));
			vh.AddVert(new Vector3(this.topRight.x + widen, top), color, new Vector2(this.outerUV.z, this.outerUV.w));
			vh.AddVert(new Vector3(this.topRight.x + widen, bottom), color, new Vector2(this.outerUV.z, this.outerUV.y));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}
	}
}
