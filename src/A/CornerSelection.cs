using GameLogic.Characters;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
	public sealed class IHA:Graphic
	{
		#region Fields

		[UsedImplicitly]
		[SerializeField]
		private Sprite I;

		[UsedImplicitly]
		[SerializeField]
		private float Z = 1f;

		private Material m_OverlayMaterial;

		#endregion

		public override Texture mainTexture
		{
			get
			{
				return (!(I != null)) ? base.mainTexture : I.texture;
			}
		}

		public override Material materialForRendering
		{
			get
			{
				// Every call builds a new copy of the base material, so the previous copy is
				// destroyed first, keeping at most one per instance.
				ReleaseOverlayMaterial();
				Material material = new Material(base.material);
				m_OverlayMaterial = material;
				if (I == null)
				{
					return material;
				}
				Rect rect = rectTransform.rect;
				Rect spriteRect = I.rect;
				float pixelsPerUnit = I.pixelsPerUnit;
				// Falls back to 100 when the graphic has no canvas.
				float referencePixelsPerUnit = ((!(canvas != null)) ? 100f : canvas.referencePixelsPerUnit);
				// Example: 100 pixels per unit, canvas reference 100 and Z 2 give scale 0.5. A
				// 200-wide rect over a 50-wide sprite then yields an overlay x scale of 2.
				float scale = pixelsPerUnit / referencePixelsPerUnit / Z;
				Vector2[] vertices = NLF.AA(I).AA;
				material.SetVector("_OverlayScale", new Vector4(rect.width * scale / spriteRect.width, rect.height * scale / spriteRect.height));
				// Packs entries 2 and 1 of NLF.AA(I).AA as x,y pairs, so that array needs at least
				// three points.
				material.SetVector("_OverlayRect", new Vector4(vertices[2].x, vertices[2].y, vertices[1].x, vertices[1].y));
				return material;
			}
		}

		#region Public

		protected override void Awake()
		{
			base.Awake();
			useLegacyMeshGeneration = false;
		}

		protected override void OnDestroy()
		{
			ReleaseOverlayMaterial();
			base.OnDestroy();
		}

		private void ReleaseOverlayMaterial()
		{
			if (m_OverlayMaterial == null)
			{
				return;
			}
			// Destroy is deferred and meant for play mode, so edit-mode cleanup uses
			// DestroyImmediate.
			if (Application.isPlaying)
			{
				Destroy(m_OverlayMaterial);
			}
			else
			{
				DestroyImmediate(m_OverlayMaterial);
			}
			m_OverlayMaterial = null;
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			Rect pixelAdjustedRect = GetPixelAdjustedRect();
			vh.Clear();
			// Full-rect quad in the graphic color with UVs from 0 to 1, split into triangles 0-1-2
			// and 2-3-0.
			vh.AddVert(new Vector3(pixelAdjustedRect.xMin, pixelAdjustedRect.yMin), color, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(pixelAdjustedRect.xMin, pixelAdjustedRect.yMax), color, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(pixelAdjustedRect.xMax, pixelAdjustedRect.yMax), color, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(pixelAdjustedRect.xMax, pixelAdjustedRect.yMin), color, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		public override void SetVerticesDirty()
		{
			// Vertex changes also mark the material dirty, because materialForRendering computes
			// the overlay scale from the rect size.
			SetMaterialDirty();
			base.SetVerticesDirty();
		}

		#endregion
	}

	public sealed class JHA:NGA
	{
		#region Fields

		private static int s_counter;

		#endregion

		#region Public

		/// <summary>
		/// DEF runs before and OIF after the icon and text are set. The value gets a leading space
		/// and the icon a light grey tint.
		/// </summary>
		public void NFF(CharacterStat stat, int value)
		{
			DEF();
			EY.sprite = HHA.CA(stat);
			EY.color = new Color(0.8f, 0.8f, 0.8f, 1f);
			CY.KI(" " + value);
			OIF();
		}

		/// <summary>
		/// Same as the CharacterStat overload, but picks the icon through HHA.RA and takes the
		/// value as text.
		/// </summary>
		public void NFF(TroopStat stat, string value)
		{
			DEF();
			EY.sprite = HHA.RA(stat);
			EY.color = new Color(0.8f, 0.8f, 0.8f, 1f);
			CY.KI(" " + value);
			OIF();
		}

		#endregion

		#region Layout

		protected override void SMA()
		{
			LCF = KY;
		}

		protected override float WMA()
		{
			// Falls back to 70 when IY is zero or negative.
			return (IY <= 0f) ? 70f : IY;
		}

		#endregion
	}

	public sealed class EHA
	{
		#region Fields

		private object[] _contents;

		private System.Action _onClick;

		private ZHA.ButtonStyle _buttonStyle;

		private bool _lowercase;

		#endregion

		#region Common

		/// <summary>
		/// Content only: OnClick stays null, ButtonStyle keeps the enum's default value and
		/// Lowercase stays false.
		/// </summary>
		public EHA(object content)
		{
			Contents = new[]
			{
				content
			};
		}

		public EHA(object content, System.Action onClick, ZHA.ButtonStyle buttonStyle = ZHA.ButtonStyle.Normal, bool lowercase = false)
		{
			Contents = new[]
			{
				content
			};
			OnClick = onClick;
			ButtonStyle = buttonStyle;
			Lowercase = lowercase;
		}

		/// <summary>
		/// Only the single-content constructor with a click action sets Lowercase; this and the
		/// three- and four-content forms leave it false.
		/// </summary>
		public EHA(object content1, object content2, System.Action onClick, ZHA.ButtonStyle buttonStyle = ZHA.ButtonStyle.Normal)
		{
			Contents = new[]
			{
				content1, 
				content2
			};
			OnClick = onClick;
			ButtonStyle = buttonStyle;
		}

		public EHA(object content1, object content2, object content3, System.Action onClick, ZHA.ButtonStyle buttonStyle = ZHA.ButtonStyle.Normal)
		{
			Contents = new[]
			{
				content1, 
				content2, 
				content3
			};
			OnClick = onClick;
			ButtonStyle = buttonStyle;
		}

		public EHA(object content1, object content2, object content3, object content4, System.Action onClick, ZHA.ButtonStyle buttonStyle = ZHA.ButtonStyle.Normal)
		{
			Contents = new[]
			{
				content1, 
				content2, 
				content3, 
				content4
			};
			OnClick = onClick;
			ButtonStyle = buttonStyle;
		}

		#endregion

		#region Prop

		/// <summary>
		/// Setters are private, so all four properties are fixed after construction; the array is
		/// returned as is.
		/// </summary>
		public object[] Contents
		{
			get
			{
				return _contents;
			}
			private set
			{
				_contents = value;
			}
		}

		public System.Action OnClick
		{
			get
			{
				return _onClick;
			}
			private set
			{
				_onClick = value;
			}
		}

		public ZHA.ButtonStyle ButtonStyle
		{
			get
			{
				return _buttonStyle;
			}
			private set
			{
				_buttonStyle = value;
			}
		}

		public bool Lowercase
		{
			get
			{
				return _lowercase;
			}
			private set
			{
				_lowercase = value;
			}
		}

		#endregion
	}
}
