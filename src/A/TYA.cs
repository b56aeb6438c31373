/*
 * Presents a sprite through four stacked images: main color, mask, hit overlay and hero face. All
 * four share one sprite and one color. The interface color methods ignore their AnimationRoot
 * argument, and ReleaseColor passes 0 to ChameleonUtil.JA for each image.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A {
  public sealed class TYA : MonoBehaviour, BYA, MYA {
    public RectTransform Anchor {
      get {
        return GetComponent<RectTransform>();
      }
    }

    public Color MainColor {
      get {
        return _mainColor.color;
      }
      // Setting MainColor colors all four images, but reading it returns only the main image's
      // color.
      set {
        ApplyColor(value);
      }
    }

    public Color HeroFaceColor {
      get {
        // The hero face color is not stored: the getter returns magenta and the setter ignores its
        // value, so SetHeroFaceColor has no effect.
        return Color.magenta;
      }
      set {
      }
    }

    [UsedImplicitlyAttribute, SerializeField]
    private Image _mainColor;

    [SerializeField, UsedImplicitlyAttribute]
    private Image _mask;

    [SerializeField, UsedImplicitlyAttribute]
    private Image _baseHitOverlay;

    [SerializeField, UsedImplicitlyAttribute]
    private Image _heroFace;

    public Sprite KR {
      get {
        return _mainColor.sprite;
      }
    }

    public void SetMainColor(AnimationRoot root, Color color) {
      MainColor = color;
    }

    public void SetHeroFaceColor(AnimationRoot root, Color color) {
      HeroFaceColor = color;
    }

    public void ReleaseColor(AnimationRoot root) {
      ChameleonUtil.JA(_mainColor, 0f);
      ChameleonUtil.JA(_mask, 0f);
      ChameleonUtil.JA(_baseHitOverlay, 0f);
      ChameleonUtil.JA(_heroFace, 0f);
    }

    public RectTransform Transform {
      get {
        return GetComponent<RectTransform>();
      }
    }

    public void AR(Sprite a) {
      _mainColor.sprite = a;
      _mask.sprite = a;
      _baseHitOverlay.sprite = a;
      _heroFace.sprite = a;
    }

    private void ApplyColor(Color a) {
      _mainColor.color = a;
      _mask.color = a;
      _baseHitOverlay.color = a;
      _heroFace.color = a;
    }
  }
}
