/*
 * Holds a loop's first and last frame times, labelled through AnimationFrame.
 */
using UnityEngine;

public class AnimationLoopRange : MonoBehaviour
{
  [AnimationFrame("First Frame")]
  public float StartTime;
  [AnimationFrame("Last Frame")]
  public float EndTime;
}
