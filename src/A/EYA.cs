/*
 * Tiles an Image's sprite along one axis by writing repeat counts into a private copy of a
 * material. Unity's layout system calls both CalculateLayoutInput methods, and each one reruns
 * UpdateMaterial. The reported layout sizes are zero, so the element asks for no space of its own.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A {
  [RequireComponent(typeof(Image))]
  public sealed class EYA : MonoBehaviour, ILayoutElement {
    [SerializeField, UsedImplicitly]
    private Mode _mode;

    [UsedImplicitly, SerializeField]
    private Material _material;

    [SerializeField, UsedImplicitly]
    private bool _invert;

    private void UpdateMaterial() {
      if (_rectTransform == null) {
        _image = GetComponent<Image>();
        _rectTransform = GetComponent<RectTransform>();
      }

      // Hiding the image below one unit of width also keeps the Vertical ratio from dividing by a
      // width near zero.
      if (_rectTransform.rect.width < 1f) {
        _image.enabled = false;
        return;
      }

      if (!_image.enabled) {
        _image.enabled = true;
      }

      // The copy is made only once, so this instance sets its own floats without touching the
      // shared material asset.
      if (_materialCopy == null) {
        _materialCopy = Object.Instantiate(_material);
        _image.material = _materialCopy;
      }

      Rect rect = _rectTransform.rect;
      Rect rect2 = _image.sprite.rect;
      float num = rect.width / rect2.width;
      float num2 = rect.height / rect2.height;

      // Example: a 200×50 rect and a 100×50 sprite give num 2 and num2 1, so Horizontal sets
      // _RepeatX to 2 and Vertical would set _RepeatY to 0.5; _invert sets the other axis to -1.
      switch (_mode) {
      case Mode.Vertical:
        _materialCopy.SetFloat("_RepeatX", _invert ? -1 : 1);
        _materialCopy.SetFloat("_RepeatY", num2 / num);
        break;

      case Mode.Horizontal:
        _materialCopy.SetFloat("_RepeatY", _invert ? -1 : 1);
        _materialCopy.SetFloat("_RepeatX", num / num2);
        break;
      }
    }

    public void CalculateLayoutInputHorizontal() {
      UpdateMaterial();
    }

    public void CalculateLayoutInputVertical() {
      UpdateMaterial();
    }

    public float minWidth {
      get {
        return 0f;
      }
    }

    public float preferredWidth {
      get {
        return 0f;
      }
    }

    public float flexibleWidth {
      get {
        return -1f;
      }
    }

    public float minHeight {
      get {
        return 0f;
      }
    }

    public float preferredHeight {
      get {
        return 0f;
      }
    }

    public float flexibleHeight {
      get {
        return -1f;
      }
    }

    public int layoutPriority {
      get {
        return 0;
      }
    }

    private Image _image;
    private enum Mode {
      Vertical,
      Horizontal
    }

    private Material _materialCopy;
    private RectTransform _rectTransform;
  }
}
