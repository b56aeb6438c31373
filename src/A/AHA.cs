/*
 * Draws a horizontal row of IA equal segments. Each segment is a block whose left and right edges
 * bend outward by EA at mid-height, with a border SA wide around it. JA limits how many segments
 * are drawn (zero means all), and CA pushes the drawn ones to the right end. HA sets the fraction
 * filled with KA and bordered with AA; the rest use the graphic color and FA. WA and TA update JA
 * and HA from code, and the layout properties report a preferred width covering only the drawn
 * segments.
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
	public sealed class AHA:Graphic, ILayoutElement
	{
		#region Fields

		/// <summary>
		/// Scratch vertices shared by every instance, and each segment overwrites all six positions
		/// before use. Entries 0 to 3 are the block corners (bottom-left, top-left, top-right,
		/// bottom-right), and 4 and 5 are the bent mid-height points.
		/// </summary>
		private static readonly UIVertex[] s_innerVertices = new[]
		{
			UIVertex.simpleVert,
			UIVertex.simpleVert,
			UIVertex.simpleVert,
			UIVertex.simpleVert,
			UIVertex.simpleVert,
			UIVertex.simpleVert
		};

		/// <summary>
		/// Border outline laid out like s_innerVertices, pushed outward by SA.
		/// </summary>
		private static readonly UIVertex[] s_outerVertices = new[]
		{
			UIVertex.simpleVert,
			UIVertex.simpleVert,
			UIVertex.simpleVert,
			UIVertex.simpleVert,
			UIVertex.simpleVert,
			UIVertex.simpleVert
		};

		[UsedImplicitly]
		[SerializeField]
		private Color KA;

		[SerializeField]
		[UsedImplicitly]
		private Color AA;

		[UsedImplicitly]
		[SerializeField]
		private Color FA;

		[UsedImplicitly]
		[SerializeField]
		private float EA;

		[SerializeField]
		[UsedImplicitly]
		private bool CA;

		[UsedImplicitly]
		[Range(0f, 5f)]
		[SerializeField]
		private int GA;

		[UsedImplicitly]
		[Range(0f, 1f)]
		[SerializeField]
		private float YA;

		[Range(0f, 5f)]
		[UsedImplicitly]
		[SerializeField]
		private float SA;

		[UsedImplicitly]
		[SerializeField]
		private int IA = 10;

		[UsedImplicitly]
		[SerializeField]
		private int JA = 10;

		[Range(0f, 0.9f)]
		[SerializeField]
		[UsedImplicitly]
		private float RA = 0.2f;

		[SerializeField]
		[UsedImplicitly]
		[Range(0f, 1f)]
		private float HA = 0.5f;

		#endregion

		/// <summary>
		/// Write-only, and zero shows all IA segments; SetAllDirty rebuilds mesh and layout.
		/// </summary>
		public int WA
		{
			set
			{
				JA = value;
				SetAllDirty();
			}
		}

		/// <summary>
		/// Write-only fill fraction from 0 to 1, rounded to whole segments when the mesh is built.
		/// </summary>
		public float TA
		{
			set
			{
				HA = value;
				SetAllDirty();
			}
		}

		#region Public

		protected override void Awake()
		{
			// Set before base.Awake so the VertexHelper overload of OnPopulateMesh is used rather
			// than the legacy mesh path.
			useLegacyMeshGeneration = false;
			base.Awake();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Removing the graphic from its canvas registry after every enable, reparent or canvas
			// change keeps it out of the graphics GraphicRaycaster tests, so the bar does not
			// catch pointer events.
			GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
		}

		protected override void OnTransformParentChanged()
		{
			base.OnTransformParentChanged();
			GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
		}

		protected override void OnCanvasHierarchyChanged()
		{
			base.OnCanvasHierarchyChanged();
			GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			Rect pixelAdjustedRect = GetPixelAdjustedRect();
			vh.Clear();
			float segmentWidth = pixelAdjustedRect.width / (float)IA;
			// RA is the gap fraction of each slot: width 200, IA 10 and RA 0.2 give 20-wide slots
			// and 16-wide blocks.
			float blockWidth = (1f - RA) * segmentWidth;
			float height = pixelAdjustedRect.yMax - pixelAdjustedRect.yMin;
			for (int i = 0; i < IA; i++)
			{
				int visibleCount = (JA != 0) ? JA : IA;
				// Right alignment: IA 10 and JA 6 shift every drawn segment by 4 slots, so they
				// occupy slots 4 to 9.
				float offset = (!CA) ? 0f : ((float)(IA - visibleCount) * segmentWidth);
				Vector3 origin = new Vector3(pixelAdjustedRect.xMin + segmentWidth * (float)i + offset, pixelAdjustedRect.yMin);
				s_innerVertices[0].position = new Vector3(origin.x, origin.y);
				s_innerVertices[1].position = new Vector3(origin.x, origin.y + height);
				s_innerVertices[2].position = new Vector3(origin.x + blockWidth, origin.y + height);
				s_innerVertices[3].position = new Vector3(origin.x + blockWidth, origin.y);
				s_innerVertices[4].position = new Vector3(origin.x + EA, origin.y + height / 2f);
				s_innerVertices[5].position = new Vector3(origin.x + blockWidth + EA, origin.y + height / 2f);
				// Directions along the upper and lower halves of the left edge. Border corners are
				// pushed along them by SA so the outline follows the slant.
				Vector3 upperSlope = (s_innerVertices[4].position - s_innerVertices[1].position).normalized;
				Vector3 lowerSlope = (s_innerVertices[0].position - s_innerVertices[4].position).normalized;
				s_outerVertices[0].position = s_innerVertices[0].position + Vector3.left * SA + lowerSlope * SA;
				s_outerVertices[1].position = s_innerVertices[1].position + Vector3.left * SA - upperSlope * SA;
				s_outerVertices[2].position = s_innerVertices[2].position + Vector3.right * SA - upperSlope * SA;
				s_outerVertices[3].position = s_innerVertices[3].position + Vector3.right * SA + lowerSlope * SA;
				s_outerVertices[4].position = s_innerVertices[4].position + Vector3.left * SA;
				s_outerVertices[5].position = s_innerVertices[5].position + Vector3.right * SA;
				// Positions are computed before this check, but segments past the visible count
				// add no geometry.
				if (i >= visibleCount)
				{
					continue;
				}
				// Example: HA 0.5 with 6 visible segments gives 3, so segments 0 to 2 are filled.
				int filledCount = Mathf.RoundToInt(HA * (float)visibleCount);
				bool isFilled = i < filledCount;
				Color fillColor = ((!isFilled) ? base.color : KA);
				// Bottom corners get a darker shade, the top corners keep the fill, and the mid
				// points blend halfway. Fill (0.4, 0.4, 0.4, 1) with YA 0.5 becomes (0.3, 0.2,
				// 0.2, 1) after the red boost and alpha restore.
				Color darkColor = (1f - YA) * fillColor;
				darkColor.r *= 1.5f;
				darkColor.a = fillColor.a;
				s_innerVertices[0].color = darkColor;
				s_innerVertices[1].color = fillColor;
				s_innerVertices[2].color = fillColor;
				s_innerVertices[3].color = darkColor;
				Color middleColor = Color.Lerp(darkColor, fillColor, 0.5f);
				s_innerVertices[4].color = middleColor;
				s_innerVertices[5].color = middleColor;
				Color borderColor = ((!isFilled) ? FA : AA);
				for (int j = 0; j < s_outerVertices.Length; j++)
				{
					s_outerVertices[j].color = borderColor;
				}
				// Border quads go in first and inner quads after, so the inner shape covers the
				// border and only the SA-wide rim shows.
				vh.AddUIVertexQuad(new[]
				{
					s_outerVertices[0],
					s_outerVertices[4],
					s_outerVertices[5],
					s_outerVertices[3]
				});
				vh.AddUIVertexQuad(new[]
				{
					s_outerVertices[4],
					s_outerVertices[1],
					s_outerVertices[2],
					s_outerVertices[5]
				});
				vh.AddUIVertexQuad(new[]
				{
					s_innerVertices[0],
					s_innerVertices[4],
					s_innerVertices[5],
					s_innerVertices[3]
				});
				vh.AddUIVertexQuad(new[]
				{
					s_innerVertices[4],
					s_innerVertices[1],
					s_innerVertices[2],
					s_innerVertices[5]
				});
			}
		}

		#endregion

		#region Layout

		public void CalculateLayoutInputHorizontal()
		{
		}

		public void CalculateLayoutInputVertical()
		{
		}

		public float minWidth => 0f;

		/// <summary>
		/// Width of the drawn segments only: rect width 200, IA 10 and JA 6 give 120.
		/// </summary>
		public float preferredWidth => base.rectTransform.rect.width / (float)IA * Mathf.Clamp((JA != 0) ? JA : IA, 0, IA);

		public float flexibleWidth => -1f;

		public float minHeight => 0f;

		public float preferredHeight => base.rectTransform.rect.height;

		public float flexibleHeight => -1f;

		public int layoutPriority => 0;

		#endregion
	}
}
