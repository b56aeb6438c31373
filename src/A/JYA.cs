/*
 * Shows a value label between decrease and increase buttons. The buttons step an index through 0
 * to count - 1 with wraparound and report each new index to the caller's setter. NFF has to run
 * first: it builds the template, stores the index and setter, and reports the starting index once.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A {
  [ExecuteInEditMode, RequireComponent(typeof(RectTransform))]
  public sealed class JYA : Service {
    private static readonly DQF Template = new DQF("TextArrowSelectorTemplate");

    private RectTransform GetRectTransform() {
      if (_rectTransform == null) {
        _rectTransform = GetComponent<RectTransform>();
      }

      return _rectTransform;
    }

    [UsedImplicitly]
    private void OnEnable() {
      MarkForRebuild();
    }

    public void NFF(int count, int value, System.Action<int> valueSetter) {
      KHJ();
      EnsureInitialized();

      BY = value;
      _count = count;

      _valueSetter = valueSetter;
      GVN.I(_valueSetter, BY);

      MarkForRebuild();
    }

    public void YRF(string a) {
      _valueText.KI(a);
    }

    public void SRF(EQF a) {
      _valueText.VF(a);
    }

    private void OnIncrease() {
      // count must be above zero, since PositiveModulo divides by it.
      BY = PositiveModulo(BY + 1, _count);
      GVN.I(_valueSetter, BY);
    }

    private void OnDecrease() {
      BY = PositiveModulo(BY - 1, _count);
      GVN.I(_valueSetter, BY);
    }

    /// <summary>
    /// Moves C#'s negative remainder into the range 0 to b - 1, e.g. a = -1 and b = 3 give -1 + 3 =
    /// 2, so decreasing from 0 wraps to the last value.
    /// </summary>
    private static int PositiveModulo(int a, int b) {
      int remainder = a % b;
      return (remainder < 0) ? remainder + b : remainder;
    }

    private System.Action<int> _valueSetter;

    private void EnsureInitialized() {
      if (_valueText != null) {
        return;
      }

      Transform obj = QQF.AA(transform, Template);
      _valueText = obj.Find("Value/Text").GetComponent<AYA>();
      _decreaseButton = obj.Find("DecreaseButton").GetComponent<XHA>();
      _increaseButton = obj.Find("IncreaseButton").GetComponent<XHA>();

      _decreaseButton.LF = OnDecrease;
      _increaseButton.LF = OnIncrease;
    }

    private void MarkForRebuild() {
      // Skipped while inactive; OnEnable marks the layout again.
      if (isActiveAndEnabled) {
        LayoutRebuilder.MarkLayoutForRebuild(GetRectTransform());
      }
    }

    private XHA _decreaseButton;
    private XHA _increaseButton;
    private AYA _valueText;
    private RectTransform _rectTransform;
    public int BY;
    private int _count;
  }
}
