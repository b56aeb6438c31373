/*
 * Declares a MonoBehaviour that holds only fields, whose public KA and AA start at 0.5 and 2. It
 * also nests a serializable FpsData that passes numValues and false to its IXF<float> base.
 */
using System;
using UnityEngine;

namespace A {
	public sealed class QLA : MonoBehaviour {
		[Serializable]
		private sealed class FpsData : IXF<float> {
			public FpsData(int numValues)
				: base(numValues, false) {
			}
		}
		private static int s_valueA;
		private static int s_valueB;

		public float KA = 0.5f;
		public float AA = 2f;
		private float _elapsedTime;
		private int _frameCount;
		private float _fps;
		private float _minFps;
		private float _maxFps;
		private int _statA;
		private int _statB;
		private int _statC;
		private int _statD;
		private int _statE;
		private int _statF;
		private string _label = string.Empty;
		private float _lastUpdateTime;
		private float _graphTimer;
		private int _graphIndex;
		private Texture2D _graphTexture;
		private FpsData _fpsData;
		private Color32[] _graphPixels;
		private float _graphScale;
		private int _graphWidth;
	}
}
