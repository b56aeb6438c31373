using Core;
using UnityEngine;

/// <summary>
/// Gives an animation element its own tint gradient instead of its root's.
/// </summary>
public class GradientOverride : MonoBehaviour
{
    [GradientName]
    public string Gradient;
}
