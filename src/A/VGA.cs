/*
 * Button wrapper that hands SF to the base class and always reports an empty TMA.
 */
namespace A
{
  using JetBrains.Annotations;
  using UnityEngine;
  using UnityEngine.UI;

  public sealed class VGA : XHA
  {
    [UsedImplicitly]
    [SerializeField]
    private Button SF;

    protected override Button Button
    {
      get { return SF; }
    }

    protected override string TMA
    {
      get { return string.Empty; }
    }
  }
}
