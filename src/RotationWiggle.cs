/*
 * Swings the z rotation around BaseAngle by Perlin noise scaled by Deviation, with Speed setting
 * how fast noise advances on unscaled time. Init picks a random start so instances wiggle
 * differently.
 */
using JetBrains.Annotations;
using UnityEngine;

public class RotationWiggle : AnimationElement
{
	[Range(0, 50)] public float Speed;
	public float BaseAngle;
	public float Deviation;

	private Transform _transform;
	private float _time = float.NaN;

	[UsedImplicitly]
	private void Update()
	{
		// A zero Speed leaves the rotation untouched.
		if (Mathf.Approximately(Speed, 0f))
		{
			return;
		}

		Refresh();
		_time += Time.unscaledDeltaTime * Speed;
	}

	private void Refresh()
	{
		if (_transform == null)
		{
			_transform = transform;
		}

		_transform.localEulerAngles = Vector3.forward * (BaseAngle + (Mathf.PerlinNoise(_time, 0f) - 0.5f) * Deviation);
	}

	public override void Init(AnimationRoot.Properties properties, float timeOffset)
	{
		_time = UnityEngine.Random.value * 100f;
		Refresh();
	}
}
