/*
 * Keeps the UIPanel passed to SetupPanel, replacing any earlier one.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace FENVENIA.UI
{
  public sealed class BaseDialogPanel : MonoBehaviour
  {
    protected UIPanel _panel;

    public void SetupPanel(UIPanel panel)
    {
      _panel = panel;
    }
  }
}
