/*
 * Icon button: BJF sets the image sprite and stores the action in the inherited LF, while SF
 * reaches the base class through the Button override.
 */
namespace A
{
  using System;
  using JetBrains.Annotations;
  using UnityEngine;
  using UnityEngine.UI;

  public sealed class KYA : XHA
  {
    [UsedImplicitly]
    [SerializeField]
    private Button SF;

    [UsedImplicitly]
    [SerializeField]
    private Image XC;

    protected override Button Button
    {
      get { return SF; }
    }

    public void BJF(Sprite sprite, Action action)
    {
      LF = action;
      XC.sprite = sprite;
    }
  }
}
