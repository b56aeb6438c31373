/*
 * Animates its transform every frame from TimeProvider's TimeSec. The scale swings between 1 -
 * scaleAmplitude and 1 + scaleAmplitude at scaleFrequency, and the Z angle is time times
 * rotationSpeed.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
    {
    public sealed class LLR : MonoBehaviour
        {
        public float scaleFrequency;
        public float scaleAmplitude;

        public float rotationSpeed;

        [UsedImplicitlyAttribute]
        private void Update()
            {
            double time = TimeProvider.Instance.TimeSec;

            float scale = 1f + (float)(scaleAmplitude * Math.Sin(time * scaleFrequency));
            transform.localScale = Vector3.one * scale;

            float degree = (float)(time * rotationSpeed);
            transform.localEulerAngles = new Vector3(0, 0, degree);
            }
        }
    }
