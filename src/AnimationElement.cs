/*
 * Declares a labelled attribute for animation frame fields and an abstract component whose
 * subclasses implement Init with a time offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationFrameAttribute : PropertyAttribute
{
  public readonly string Label;
  public AnimationFrameAttribute(string label)
  {
    Label = label;
  }
}

public abstract class AnimationElement : MonoBehaviour
{
  public abstract void Init(AnimationRoot.Properties properties, float timeOffset);
}
