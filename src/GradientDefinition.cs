/*
 * A serializable gradient entry: an id plus color and position arrays.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

[Serializable]
public class GradientDefinition
{
    public string Id;
    
    public Color[] Colors;
    
    public float[] Positions;
}
