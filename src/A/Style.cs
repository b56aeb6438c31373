/*
 * Holds the shared UI style settings in a ScriptableObject that is loaded on first access to LA
 * from Resources under "UiStyles". Serialized tables map button styles to sprites, text colours to
 * a colour and an effect colour, background styles to prefabs, and background types to colour
 * pairs; the accessor methods read them by key. NA and PA turn a text colour or size into the
 * entry or number to use. LYA is an Image that takes itself out of the canvas graphic registry
 * after enabling and after parent or canvas changes.
 */
using System;
using System.Collections.Generic;
using GameLogic.Battle;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
  using static ZHA;
  using static XYA;

  public sealed class XYA : ScriptableObject
  {
    [Serializable]
    private sealed class ButtonStyleToAsset : RXF<ButtonStyle, ButtonStyleAssets>
    {
    }

    [Serializable]
    public class ButtonStyleAssets
    {
      public ButtonStyle Style;
      public Sprite Normal;
      public Sprite Pressed;
      public Sprite Disabled;
    }

    [Serializable]
    private sealed class TextColorToStyleColor : RXF<TextColor, StyleColor>
    {
    }

    [Serializable]
    private sealed class StyleColor
    {
      public TextColor Type;
      public Color Color;
      /// <summary>
      /// New entries start with half-transparent black as the effect colour until it is set in the
      /// asset.
      /// </summary>
      public Color EffectColor = new Color(0f, 0f, 0f, 0.5f);
    }

    [Serializable]
    private sealed class BackgroundStyleToData : RXF<BackgroundStyle, BackgroundStylePrefab>
    {
    }

    [Serializable]
    private sealed class BackgroundStylePrefab
    {
      public BackgroundStyle Style;
      public RectTransform Prefab;
    }

    [Serializable]
    private sealed class BackgroundTypeToColors : RXF<BackgroundType, BackgroundColors>
    {
    }

    [Serializable]
    public class BackgroundColors
    {
      public BackgroundType Type;
      public Color Color1;
      public Color Color2;
    }

    private static XYA _instance;

    [HeaderAttribute("Button")]
    public RectTransform Z;
    public RectTransform KA;
    public int AA;
    [JXF("Style")]
    [SerializeField]
    [UsedImplicitlyAttribute]
    private ButtonStyleToAsset _buttonStyles;

    [HeaderAttribute("Text")]
    public RectTransform IA;

    public DynamicFont JA;

    [SerializeField]
    [UsedImplicitlyAttribute]
    [JXF("Type")]
    private TextColorToStyleColor _textColors;

    [HeaderAttribute("Text Sizes (DO NOT CHANGE THESE OR ADD MORE!)")]
    public int CA;
    public int RA;
    public int HA;
    public int GA;
    public int YA;
    public int SA;
    public int WA;

    [HeaderAttribute("ActivityTemplate")]
    public DGA TA;

    [JXF("Style")]
    [UsedImplicitlyAttribute]
    [HeaderAttribute("Background")]
    [SerializeField]
    private BackgroundStyleToData _backgroundStyles;

    [SerializeField]
    [UsedImplicitlyAttribute]
    [JXF("Type")]
    private BackgroundTypeToColors _backgrounds;

    public static XYA LA
    {
      get
      {
        // Resources.Load returns null when no asset of that name exists, so the load is tried
        // again on every access until one is found.
        if (_instance == null)
        {
          _instance = Resources.Load<XYA>("UiStyles");
        }
        return _instance;
      }
    }

    public Color QA(TextColor type) => _textColors[type].Color;

    public Color DA(TextColor type) => _textColors[type].EffectColor;

    public Color NA(TextColor color)
    {
      // Golden and PromoTimer use the Default entry, while NormalLightBrown and any unlisted
      // colour use HighlightDefault, so a new TextColor value gets the HighlightDefault colour.
      switch (color)
      {
        case TextColor.Default:
          return QA(TextColor.HighlightDefault);
        case TextColor.NormalBlue:
          return QA(TextColor.HighlightNormalBlue);
        case TextColor.NormalLightBrown:
          return QA(TextColor.HighlightDefault);
        case TextColor.Golden:
        case TextColor.PromoTimer:
          return QA(TextColor.Default);
        case TextColor.NormalBlack:
          return QA(TextColor.HighlightNormalBlack);
        case TextColor.StoryText:
          return QA(TextColor.HighlightNormalBlack);
        case TextColor.NormalWhite:
          return QA(TextColor.HighlightNormalWhite);
        case TextColor.WoodenWhite:
          return QA(TextColor.HighlightWoodenWhite);
        default:
          return QA(TextColor.HighlightDefault);
      }
    }

    public int PA(TextSize size)
    {
      // MediumRare40 and any size not listed both return HA; for example, a new TextSize value
      // would get HA.
      switch (size)
      {
        case TextSize.Tiny30:
          return CA;
        case TextSize.Big70:
          return SA;
        case TextSize.Huge80:
          return WA;
        case TextSize.Small35:
          return RA;
        case TextSize.MediumPlus55:
          return YA;
        case TextSize.Medium45:
          return GA;
        case TextSize.MediumRare40:
          return HA;
        default:
          return HA;
      }
    }

    public ButtonStyleAssets ZA(ButtonStyle style) => _buttonStyles[style];

    public RectTransform VA(BackgroundStyle style) => _backgroundStyles[style].Prefab;

    public BackgroundColors BA(BackgroundType type) => _backgrounds[type];

    [UsedImplicitlyAttribute]
    [SerializeField]
    [HeaderAttribute("TitanBars")]
    private List<Color> TitanBarColors;

    /// <summary>
    /// Returns the serialized list itself, so changes made by callers change this asset's list.
    /// </summary>
    public List<Color> MA() => TitanBarColors;
  }

  /// <summary>
  /// Custom image
  /// </summary>
  public sealed class LYA : Image
  {
    protected override void Awake()
    {
      base.Awake();
      useLegacyMeshGeneration = false;
    }

    protected override void OnEnable()
    {
      base.OnEnable();
      GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
    }

    protected override void OnTransformParentChanged()
    {
      base.OnTransformParentChanged();
      GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
    }

    protected override void OnCanvasHierarchyChanged()
    {
      base.OnCanvasHierarchyChanged();
      GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
    }
  }
}
