using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// This component is a graphic UI element used to draw a linear gradient that moves along a defined axis and fits
	/// an IRectTransform scaled to a defined height.
	/// </summary>
	/// <remarks>While originally written for UI, logic will run outside of UI context.</remarks>
	public sealed class WBA:Graphic
	{
		/// <summary>The additional configuration applied to filling the background.</summary>
		/// <remarks>Only the first input is considered for the background.</remarks>
		[UsedImplicitly] [SerializeField] private GradientDefinition I;

		/// <summary>The top edge position for the fill.</summary>
		private int topEdge;

		/// <summary>The bottom edge position for the fill.</summary>
		private int bottomEdge;

		/// <summary>The additional configuration applied to filling the background.</summary>
		/// <remarks>Only the first input is considered for the background.</remarks>
		public GradientDefinition FA{get{return I;}set{I = value; SetMaterialDirty();}}
		public int IA{get{return topEdge;}set{topEdge = value; SetVerticesDirty();}}
		public int JA{get{return bottomEdge;}set{bottomEdge = value; SetVerticesDirty();}}

		private Material backgroundMaterial;
		public override Material materialForRendering
		{
			get
			{
				// Refreshes one copy of the assigned material on every access, so each instance's gradient
				// settings stay separate from the shared asset.
				if(backgroundMaterial == null)
				{
					backgroundMaterial = new Material(material);
				}
				else
				{
					backgroundMaterial.shader = material.shader;
					backgroundMaterial.CopyPropertiesFromMaterial(material);
				}
				if(I != null)
				{
					GradientDefinitions.HA(I, backgroundMaterial);
				}
				return backgroundMaterial;
			}
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			Rect r = GetPixelAdjustedRect();

			vh.Clear();

			// The mesh is opaque at y 0 and fades to transparent at -bottomEdge and at topEdge, so
			// the band is centred on the local origin, not on the rect's vertical bounds.
			vh.AddVert(new Vector3(r.xMin, -bottomEdge), color * new Vector4(0, 0, 0, 0), Vector2.zero);
			vh.AddVert(new Vector3(r.xMin, 0), color * 1f, Vector2.zero);
			vh.AddVert(new Vector3(r.xMin, topEdge), color * new Vector4(0, 0, 0, 0), Vector2.zero);
			vh.AddVert(new Vector3(r.xMax, topEdge), color * new Vector4(0, 0, 0, 0), Vector2.zero);
			vh.AddVert(new Vector3(r.xMax, 0), color * 1f, Vector2.zero);
			vh.AddVert(new Vector3(r.xMax, -bottomEdge), color * new Vector4(0, 0, 0, 0), Vector2.zero);

			// The first pair of triangles covers the lower fade and the second pair the upper
			// fade; both share vertices 1 and 4 along y 0.
			vh.AddTriangle(0, 1, 5);
			vh.AddTriangle(1, 4, 5);

			vh.AddTriangle(1, 2, 4);
			vh.AddTriangle(2, 3, 4);
		}

		protected override void Awake()
		{
			base.Awake();
			useLegacyMeshGeneration = false;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Removes this graphic from the canvas registry just after base registration, and does
			// so again on each parent or canvas change, so it never stays in the canvas raycast
			// list.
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
	}
}
