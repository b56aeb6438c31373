/*
 * Gives a UI Graphic a new material built from the "Custom/Additive Remapped Tintable" shader, and
 * loads a gradient into it. The gradient is the one named here or, when none is named, the tint
 * gradient of the nearest parent AnimationRoot; the method then sets the blend factors.
 * OnTintGradientChanged does this rebuild, on enable and on every JA assignment, and ends by
 * calling Update, which pushes spike and fuzziness to the material each frame.
 */
using System;
using JetBrains.Annotations;
using A;
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace AnimationSupport
{
	[RequireComponent(typeof(Graphic))]
	[ExecuteInEditMode]
	public sealed class TintingDevice : MonoBehaviour
	{
		/// <summary>
		/// Shared by every instance and looked up only on the first rebuild.
		/// </summary>
		private static Shader _shader;

		private Graphic _graphic;

		public string JA
		{
			get { return _tintGradient; }
			set
			{
				_tintGradient = value;
				OnTintGradientChanged();
			}
		}

		[SerializeField, UsedImplicitly, GradientName] private string _tintGradient;
		[SerializeField, UsedImplicitly] private bool _additive = true;
		[SerializeField, UsedImplicitly, Range(0f, 2f)] private float _spike = 0.5f;
		[SerializeField, UsedImplicitly, Range(0f, 1f)] private float _fuzziness = 0.5f;

		[UsedImplicitly]
		private void OnEnable()
		{
			OnTintGradientChanged();
		}

		[UsedImplicitly]
		private void Update()
		{
			_graphic.material.SetFloat("_Spike", _spike);
			_graphic.material.SetFloat("_Fuzziness", _fuzziness);
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
			_graphic.material = null;
		}

		public void OnTintGradientChanged()
		{
			if (_shader == null)
			{
				_shader = Shader.Find("Custom/Additive Remapped Tintable");
			}

			if (_graphic == null)
			{
				_graphic = GetComponent<Graphic>();
			}

			// Each call creates a new Material and replaces the previous one on the graphic.
			_graphic.material = new Material(_shader);

			if (!String.IsNullOrEmpty(_tintGradient))
			{
				GradientDefinitions.InitMaterial(_tintGradient, _graphic.material);
			}
			else
			{
				var root = GetComponentInParent<AnimationRoot>();

				if (root != null && root.AnimationProperties != null)
				{
					GradientDefinitions.InitMaterial(root.AnimationProperties.TintGradient, _graphic.material);
				}
			}

			// Both modes add the source unscaled; additive mode scales the destination by one
			// minus source colour, the other by one minus source alpha.
			if (_additive)
			{
				_graphic.material.SetInt("_BlendFactorSrc", (int) UnityEngine.Rendering.BlendMode.One);
				_graphic.material.SetInt("_BlendFactorDst", (int) UnityEngine.Rendering.BlendMode.OneMinusSrcColor);
			}
			else
			{
				_graphic.material.SetInt("_BlendFactorSrc", (int) UnityEngine.Rendering.BlendMode.One);
				_graphic.material.SetInt("_BlendFactorDst", (int) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
			}

			// Pushes spike and fuzziness into the new material at once rather than on the next
			// frame.
			Update();
		}
	}
}
