/*
 * Draws a UI Graphic through a material built from the shader named "Custom/Gradient Background
 * Radial". The shader is looked up once and shared by all instances, while each instance creates
 * its own material lazily. The IA and JA setters mark the material dirty, so the next read of
 * materialForRendering pushes the new colors.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(RectTransform))]
	public sealed class BHA : Graphic
	{
		
		[FormerlySerializedAs("I")] [UsedImplicitly] [SerializeField] private Color innerColor = Color.white;
		
	    [FormerlySerializedAs("Z")] [UsedImplicitly] [SerializeField] private Color outerColor = Color.black;
		
	    [FormerlySerializedAs("KA")] [UsedImplicitly] [SerializeField] private Vector2 scale = Vector2.one;
	    
		private Material gradientMaterial;

		public Color IA
		{
			set
			{
				innerColor = value;
				SetMaterialDirty();
			}
		}

		public Color JA
		{
			set
			{
				outerColor = value;
				SetMaterialDirty();
			}
		}

		protected override void Awake()
		{
			base.Awake();
			useLegacyMeshGeneration = false;
		}
		
		public override Material materialForRendering
		{
			get
			{
				if (gradientShader == null) 
				{
				    gradientShader = Shader.Find("Custom/Gradient Background Radial");
				}
				
				if (gradientMaterial == null) 
				{
					gradientMaterial = new Material(gradientShader);
				}
				
				// The values are written on every read rather than only on creation, so the single
				// material always carries the current field values.
				gradientMaterial.SetColor("_Color1", innerColor);
				gradientMaterial.SetColor("_Color2", outerColor);
				gradientMaterial.SetVector("_Scale", scale);
				
				return gradientMaterial;
			}
		}
		
	    private static Shader gradientShader;
	}
}
