/*
 * Shows a watchtower resource as an icon, a label and a slider built from a shared template. On
 * first need, CheckIfSetUpHappened gets the template's transform through QQF.AA and caches its
 * child parts. Refresh applies the font size and resource sprites and sizes the contents.
 * Refresh_Throttled reads the current and maximum amount from the watchtower and passes them to
 * UpdateValue; Update repeats that read at most every 2 of XLF.HA.YA unless EHF has flagged it.
 */
using UnityEngine;
using GameLogic;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
  /// <summary>
  /// Shows Icon + Amount resource
  /// </summary>
  [RequireComponent(typeof(RectTransform))]
  [ExecuteInEditMode]
  public sealed class VYA : Service
  {
    [RangeAttribute(0f, 999f)]
    [SerializeField]
    [UsedImplicitlyAttribute]
    private int Value;
    [SerializeField]
    [UsedImplicitlyAttribute]
    private TextSize FontSize;
    [SerializeField]
    [UsedImplicitlyAttribute]
    private DisplayType Display;
    [UsedImplicitlyAttribute]
    [SerializeField]
    private GameLogic.ResourceType m_ResourceType = GameLogic.ResourceType.Food;
    private static readonly DQF ResourceBarTemplate = new DQF("ResourceBarTemplate");
    private Slider _Slider;
    private Image _Fill;
    private Image _Icon;
    private AYA _Label;
    private Image _Border;
    private float _LastRefreshTime;
    private bool _IsDirty;
    private LayoutElement Layout;
    private RectTransform _Rect;
    private RectTransform _RectContents;
    [SXF]
    private ALA WorldManager;

    private RectTransform m_CenterIcon;

    public RectTransform JHF => m_CenterIcon;

    public GameLogic.ResourceType OCF
    {
      get => m_ResourceType;
      // Setting OCF or LCF re-runs Refresh so the icon, fill and font change at once; the amounts
      // follow on the next throttled read.
      set
      {
        m_ResourceType = value;
        Refresh();
      }
    }

    /// <summary>
    /// Size of the font used on the label
    /// </summary>
    public TextSize LCF
    {
      get => FontSize;
      set
      {
        FontSize = value;
        Refresh();
      }
    }

    private enum DisplayType
    {
      ValueAndFill,
      ValueOnly,
      ValueAndMaxValue,
      ValueMaxAndFill
    }

    private void UpdateValue(int amount, int max = 0)
    {
      CheckIfSetUpHappened();
      string a = JQF.HI(amount);
      string b = JQF.HI(max);
      // ValueOnly and ValueAndMaxValue empty the slider. The fill modes set maxValue before value,
      // so with amount 30 and max 50 the bar shows 30 of 50 instead of being clamped to an older
      // maximum.
      switch (Display)
      {
        case DisplayType.ValueAndFill:
          _Label.KI(a);
          _Slider.maxValue = max;
          _Slider.value = amount;
          break;
        case DisplayType.ValueOnly:
          _Label.KI(a);
          _Slider.value = 0;
          break;
        case DisplayType.ValueAndMaxValue:
          _Label.KI(a + "/" + b);
          _Slider.value = 0;
          break;
        case DisplayType.ValueMaxAndFill:
          _Label.KI(a + "/" + b);
          _Slider.maxValue = max;
          _Slider.value = amount;
          break;
      }
    }

    /// <summary>
    /// Forces refresh on next update
    /// </summary>
    public void EHF()
    {
      _IsDirty = true;
    }

    [UsedImplicitlyAttribute]
    private void OnEnable()
    {
      Refresh();
      Refresh_Throttled();
    }

    [UsedImplicitlyAttribute]
    private void Update()
    {
      // A dirty flag forces a read and is cleared. Otherwise a read happens only once 2 or more
      // has passed: after a read at 10.0, 11.5 skips and 12.0 reads.
      if (_IsDirty)
      {
        _IsDirty = false;
      }
      else if (XLF.HA.YA - _LastRefreshTime < 2.0)
      {
        return;
      }

      Refresh_Throttled();
    }

    private void Refresh_Throttled()
    {
      // The timestamp is taken before the checks, so a missing watchtower is retried only after
      // the next interval.
      _LastRefreshTime = (float)XLF.HA.YA;
      WNF wallet = WorldManager.RXF;
      UHI watchtower = wallet.VA.DA();
      if (watchtower == null)
      {
        JLA.YDF("Watchtower resource bars require a watchtower building!");
        return;
      }
      // Only Food and Iron are read; for any other resource type the label and slider stay as they
      // were.
      switch (m_ResourceType)
      {
        case GameLogic.ResourceType.Food:
          UpdateValue(watchtower.JF(GameLogic.ResourceType.Food), watchtower.FF(GameLogic.ResourceType.Food, watchtower.Level));
          break;
        case GameLogic.ResourceType.Iron:
          UpdateValue(watchtower.JF(GameLogic.ResourceType.Iron), watchtower.FF(GameLogic.ResourceType.Iron, watchtower.Level));
          break;
      }
    }

    private void Refresh()
    {
      CheckIfSetUpHappened();
      _Label.DF = FontSize;
      _Icon.sprite = HHA.IA(m_ResourceType);
      _Fill.sprite = HHA.JA(m_ResourceType);
      _Border.gameObject.SetActive(false);
      HandleResize();
    }

    private void CheckIfSetUpHappened()
    {
      // A non-null _Slider marks setup as done. It is assigned before the Refresh call below, so
      // Refresh's own call back into this method returns at once instead of looping.
      if (_Slider != null)
      {
        return;
      }
      Transform transform = QQF.AA(base.transform, ResourceBarTemplate);
      _Slider = transform.Find("Slider").GetComponent<Slider>();
      _Fill = transform.Find("Slider/Fill Area/Fill").GetComponent<Image>();
      _Icon = transform.Find("Icon").GetComponent<Image>();
      _Label = transform.Find("Label").GetComponent<AYA>();
      _Border = transform.Find("Slider/Border").GetComponent<Image>();
      m_CenterIcon = transform.Find("Icon/IconCenter").GetComponent<RectTransform>();
      Refresh();
    }

    /// <summary>
    /// Handle window resize
    /// </summary>
    private void HandleResize()
    {
      CheckIfSetUpHappened();
      if (_Rect == null || _RectContents == null)
      {
        _Rect = GetComponent<RectTransform>();
        Layout = GetComponent<LayoutElement>();
        _RectContents = transform.Find("TemplateContents").GetComponent<RectTransform>();
      }
      // Contents are resized only when their size differs from this rect. They take the
      // LayoutElement's preferred size when one exists and takes part in layout, and otherwise
      // this rect's size, e.g. 200×40.
      if (_RectContents.rect.size != _Rect.rect.size)
      {
        bool isLayoutValid = (Layout != null && !Layout.ignoreLayout);
        float width = isLayoutValid ? Layout.preferredWidth : _Rect.rect.width;
        float height = isLayoutValid ? Layout.preferredHeight : _Rect.rect.height;
        _RectContents.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        _RectContents.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
      }
    }
  }
}
