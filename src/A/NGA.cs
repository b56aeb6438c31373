/*
 * Icon-plus-count widget that builds its image and AYA count from a template on first use and
 * sizes itself as its own layout element. NFF and KRF set the sprite and count text. When asked,
 * they color the count green or red depending on whether the game state covers the amount. Width
 * is JY when positive, otherwise the count's width plus an icon square as wide as the height plus
 * spacing. Height is IY when positive, otherwise 100.
 */
namespace A
{
  using GameLogic;
  using JetBrains.Annotations;
  using UnityEngine;
  using UnityEngine.UI;

  [RequireComponent(typeof(RectTransform))]
  [ExecuteInEditMode]
  public class NGA : Service, ILayoutElement, ILayoutSelfController
  {
    [UsedImplicitly]
    [SerializeField]
    protected TextSize KY;

    [SerializeField]
    [UsedImplicitly]
    protected TextColor AY;

    [UsedImplicitly]
    [SerializeField]
    protected EffectType FY = EffectType.Shadow;

    [SerializeField]
    [UsedImplicitly]
    protected float JY;

    [SerializeField]
    [UsedImplicitly]
    protected float IY;

    [SXF]
    private ALA gameState;

    [SXF]
    private OWA resourceCatalog;

    protected Image EY;

    protected AYA CY;

    private RectTransform widgetRect;

    private RectTransform countRect;

    private static readonly DQF Template = new DQF("ResourceCountTemplate");

    /// <summary>
    /// Setters call DEF first because CY does not exist until the template is built.
    /// </summary>
    public TextSize LCF
    {
      get { return KY; }
      set
      {
        DEF();
        KY = value;
        CY.DF = KY;
      }
    }

    public TextColor BCF
    {
      get { return AY; }
      set
      {
        DEF();
        AY = value;
        CY.PF = AY;
      }
    }

    public EffectType MCF
    {
      get { return FY; }
      set
      {
        DEF();
        FY = value;
        CY.ZF = FY;
      }
    }

    [UsedImplicitly]
    private void OnEnable()
    {
      OIF();
    }

    public void NFF(ResourceType a, int b, bool c = false, bool d = false)
    {
      KHJ();

      DEF();

      EY.sprite = HHA.IA(a);
      // With d set, positive amounts get "+", zero gets "-", and negative amounts get nothing
      // because their own minus sign shows; otherwise GetAmountPrefix chooses. Example: d true and
      // b = 5 gives "+5", b = -3 gives "-3".
      var i = d ? (b > 0 ? "+" : b == 0 ? "-" : string.Empty) : GetAmountPrefix(a);
      CY.KI(i + b);
      if (c)
      {
        var ia = gameState.RXF;
        CY.PF = THA.YA(a, b, ia) ? TextColor.Green : TextColor.Red;
      }

      OIF();
    }

    public void KRF(string resource, int count, bool hasEnoughResource = false)
    {
      KHJ();

      DEF();
      EY.sprite = resourceCatalog.MA.I[resource].I();
      CY.KI("[#!]x[#] " + JQF.HI(count));

      if (hasEnoughResource)
      {
        var ia = gameState.RXF;
        CY.PF = ia.IF.Z(resource) >= count ? TextColor.Green : TextColor.Red;
      }

      OIF();
    }

    public void ARF(TextColor textColor)
    {
      CY.PF = textColor;
    }

    private string GetAmountPrefix(ResourceType a)
    {
      switch (a)
      {
        case ResourceType.BattleChests:
        case ResourceType.BattleResources:
        case ResourceType.Gems:
          return " ";

        default:
          return "[#!]x[#] ";
      }
    }

    /// <summary>
    /// Pushes the serialized style into the new count through the properties. A positive fixed
    /// width JY selects ResizeToFit, otherwise WordWrap is used.
    /// </summary>
    protected virtual void SMA()
    {
      LCF = KY;
      BCF = AY;
      MCF = FY;

      CY.OF = JY > 0
                  ? TextFittingMode.ResizeToFit
                  : TextFittingMode.WordWrap;
    }

    /// <summary>
    /// Runs its body once, guarded by EY, and must precede any use of CY, widgetRect or countRect.
    /// </summary>
    protected void DEF()
    {
      if (EY != null)
      {
        return;
      }

      var layout = QQF.AA(transform, Template);
      EY = layout.Find("Image").GetComponent<Image>();
      CY = layout.Find("Count").GetComponent<AYA>();

      widgetRect = GetComponent<RectTransform>();
      countRect = CY.GetComponent<RectTransform>();

      SMA();
    }

    /// <summary>
    /// Asks for a rebuild only while active and enabled; OnEnable calls this again when the widget
    /// comes back.
    /// </summary>
    protected void OIF()
    {
      if (isActiveAndEnabled)
      {
        LayoutRebuilder.MarkLayoutForRebuild(widgetRect);
      }
    }

    /// <summary>
    /// Example: count width 40, height 100 and spacing 6 give 146, while JY = 120 gives 120
    /// whatever the text.
    /// </summary>
    private float GetWidth()
    {
      return JY > 0
                 ? JY
                 : LayoutUtility.GetPreferredWidth(countRect)
                   + preferredHeight
                   + GetSpacing();
    }

    /// <summary>
    /// The count gets what remains after the icon square and spacing: with JY = 120, height 100 and
    /// spacing 6 that is 14.
    /// </summary>
    private float GetCountWidth()
    {
      return GetWidth() - preferredHeight - GetSpacing();
    }

    private int GetSpacing()
    {
      switch (KY)
      {
        case TextSize.Tiny30:
          return 3;
        default:
          return 6;
      }
    }

    protected virtual float WMA()
    {
      return IY > 0
                 ? IY
                 : 100;
    }

    /// <summary>
    /// Min and preferred are equal, so a layout group cannot shrink the widget below its computed
    /// size.
    /// </summary>
    public float minWidth { get { return GetWidth(); } }

    public float preferredWidth { get { return GetWidth(); } }

    public float flexibleWidth { get { return -1; } }

    public float minHeight { get { return WMA(); } }

    public float preferredHeight { get { return WMA(); } }

    public float flexibleHeight { get { return -1; } }

    public int layoutPriority { get { return 0; } }

    public void SetLayoutHorizontal()
    {
      DEF();
      widgetRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GetWidth());
      countRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GetCountWidth());
    }

    public void SetLayoutVertical()
    {
      DEF();
      widgetRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, WMA());
    }

    public void CalculateLayoutInputHorizontal()
    {
      SetLayoutHorizontal();
    }

    public void CalculateLayoutInputVertical()
    {
      SetLayoutVertical();
    }
  }
}
