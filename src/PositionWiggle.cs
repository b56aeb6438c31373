/*
 * Shakes the local position with two-axis Perlin noise scaled by Amplitude, advancing noise time
 * by unscaled time times Speed. Init picks a random starting point in the noise.
 */
using JetBrains.Annotations;
using UnityEngine;

public class PositionWiggle : AnimationElement
{
    public float Amplitude;
    [Range(0, 50)]
    public float Speed;

    private Transform _transform;
    /// <summary>
    /// Stays NaN until Init runs, and adding time to NaN keeps it NaN.
    /// </summary>
    private float _time = float.NaN;

    [UsedImplicitly]
    private void Update()
    {
        if (Mathf.Approximately(Speed, 0))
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

        // Noise is shifted by 0.5 to center on zero; swapping the arguments gives x and y
        // different noise. The whole local position is overwritten, including z, which becomes 0.
        _transform.localPosition =
            new Vector3(
                Mathf.PerlinNoise(_time, 0) - 0.5f,
                Mathf.PerlinNoise(0, _time) - 0.5f) * Amplitude;
    }

    public override void Init(AnimationRoot.Properties properties, float timeOffset)
    {
        _time = Random.value * 100;
        Refresh();
    }
}
