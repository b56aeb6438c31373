/*
 * Drives local x and y scale from Perlin noise, mapping each sample into its range; speed advances
 * on unscaled time and Init gives each instance a random start.
 */
using JetBrains.Annotations;
using UnityEngine;

public class ScaleWiggle : AnimationElement
{
	[SerializeField, UsedImplicitly, Range(0, 50)] private float _speed;
	[SerializeField, UsedImplicitly] private bool _onlyExtremeValues;
	[SerializeField, UsedImplicitly] private Vector2 _xRange = Vector2.one;
	[SerializeField, UsedImplicitly] private Vector2 _yRange = Vector2.one;
	
	private Transform _transform;
	private float _time = float.NaN;

	[UsedImplicitly]
	private void Update()
	{
		if (Mathf.Approximately(_speed, 0f))
		{
			return;
		}

		Refresh();
		_time += Time.unscaledDeltaTime * _speed;
	}

	private void Refresh()
	{
		if (_transform == null)
		{
			_transform = transform;
		}

		var noiseX = Mathf.PerlinNoise(_time, 0f);
		// Sampling along different noise axes lets x and y vary independently.
		var noiseY = Mathf.PerlinNoise(0f, _time);

		// With the range (1, 2) and noise 0.7, extreme mode gives 2 and smooth mode gives 1.7; z
		// scale stays 1.
		var scaleX = Mathf.Lerp(_xRange.x, _xRange.y, _onlyExtremeValues ? (float) (noiseX < 0.5f ? 0 : 1) : noiseX);
		var scaleY = Mathf.Lerp(_yRange.x, _yRange.y, _onlyExtremeValues ? (float) (noiseY < 0.5f ? 0 : 1) : noiseY);

		_transform.localScale = new Vector3(scaleX, scaleY, 1f);
	}

	public override void Init(AnimationRoot.Properties properties, float timeOffset)
	{
		_time = UnityEngine.Random.value * 100f;
		Refresh();
	}
}
