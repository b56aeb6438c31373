/*
 * Animates up to three transforms each frame on unscaled time, so they keep moving when
 * Time.timeScale is zero. The primary rotor and an optional secondary rotor spin around their Z
 * axes, and an optional pulse target gets a uniform scale from a sine wave.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
	public sealed class VHA : MonoBehaviour
	{
		
		[FormerlySerializedAs("I")] [UsedImplicitly] [SerializeField] private Transform primaryRotor;
		[FormerlySerializedAs("Z")] [SerializeField] [UsedImplicitly] private Transform secondaryRotor;
		[FormerlySerializedAs("KA")] [SerializeField] [UsedImplicitly] private Transform pulseTarget;
		
		[FormerlySerializedAs("AA")] [UsedImplicitly] [SerializeField] private float primarySpeed = -60f;
		[FormerlySerializedAs("FA")] [SerializeField] [UsedImplicitly] private float secondarySpeed = -60f;
		[FormerlySerializedAs("IA")] [UsedImplicitly] [SerializeField] private float pulseFrequency = 5f;
		
		[FormerlySerializedAs("JA")] [SerializeField] [UsedImplicitly] [Range(0f, 1f)] private float pulseDepth = 0.2f;
		
		[UsedImplicitly]
		private void Update()
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			
			// primaryRotor has no null check and must be assigned. The default of -60 turns it 60
			// degrees per second in the negative direction.
			primaryRotor.Rotate(0f, 0f, primarySpeed * Time.unscaledDeltaTime);
			
			if (secondaryRotor != null)
			{
				secondaryRotor.Rotate(0f, 0f, secondarySpeed * Time.unscaledDeltaTime);
			}
			
			if (pulseTarget != null)
			{
				// The sine's range of -1 to 1 is passed with the bounds 1 - pulseDepth and 1, so
				// the default depth of 0.2 gives bounds of 0.8 and 1.
				pulseTarget.localScale = Vector3.one * MathMx.Z(Mathf.Sin(pulseFrequency * Time.unscaledTime), -1f, 1f, 1f - pulseDepth, 1f);
			}
		}
	}
}
