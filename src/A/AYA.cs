/*
 * Styled text element that creates a MyText child from the shared template on first use and drives
 * it from serialized style and content settings. Each style property setter stores its value and
 * calls Refresh. Refresh copies font, colors, size, wrap and fitting modes, the effect preset and
 * line spacing onto the child, then marks the layout for rebuild. The VF, BF, MF, KI and AI
 * setters write content straight to the child. Binding a TNF source through VF makes Update poll
 * it every frame. As its own layout element, it reports the child's preferred size and reapplies
 * style only when it is dirty.
 */
namespace A
{
  using JetBrains.Annotations;
  using UnityEngine;
  using UnityEngine.EventSystems;
  using UnityEngine.UI;

  [RequireComponent(typeof(RectTransform))]
  [ExecuteInEditMode]
  public sealed class AYA : UIBehaviour, ILayoutElement, ILayoutController, ILayoutGroup, UDF
  {
    /// <summary>
    /// When null, Refresh falls back to the default font of XYA.LA.
    /// </summary>
    [UsedImplicitly]
    [SerializeField]
    [Header("Style")]
    private DynamicFont CA;

    [SerializeField]
    [UsedImplicitly]
    private TextSize RA;

    [SerializeField]
    [UsedImplicitly]
    private LineSpacingSize HA;

    [SerializeField]
    [UsedImplicitly]
    private TextColor GA;

    [UsedImplicitly]
    [SerializeField]
    private bool KA;

    [SerializeField]
    [UsedImplicitly]
    private EffectType AA = EffectType.Shadow;

    /// <summary>
    /// Refresh writes this serialized content to the child only when it is non-empty. Every content
    /// setter empties it, so a later Refresh cannot overwrite text set from code.
    /// </summary>
    [UsedImplicitly]
    [SerializeField]
    [Header("Content")]
    private string Z = string.Empty;

    [SerializeField]
    [UsedImplicitly]
    [IDF]
    private TextAnchor FA = TextAnchor.MiddleCenter;

    [SerializeField]
    [UsedImplicitly]
    private HorizontalWrapMode JA = HorizontalWrapMode.Overflow;

    [SerializeField]
    [UsedImplicitly]
    private VerticalWrapMode EA = VerticalWrapMode.Overflow;

    [SerializeField]
    [UsedImplicitly]
    private TextFittingMode IA;

    /// <summary>
    /// Starts true so the first layout query through Refresh(true) applies the style even if no
    /// setter has run.
    /// </summary>
    private bool isDirty = true;

    /// <summary>
    /// Last integer written from valueSource; -1 marks that nothing has been written yet.
    /// </summary>
    private int shownValue = -1;

    private static readonly DQF Template = new DQF("StyledTextTemplate");

    /// <summary>
    /// Non-null only after a VF overload that takes a TNF, and Update then keeps copying its value
    /// into the text. Every other content setter nulls it to stop that.
    /// </summary>
    private TNF valueSource;

    private int valueDecimals;

    private RectTransform rectTransform;

    private MyText text;

    /// <summary>
    /// Like every style property below, the setter calls Refresh() without batching, so the change
    /// is applied at once and the layout is rebuilt.
    /// </summary>
    public bool UF
    {
      get { return KA; }
      set
      {
        KA = value;

        Refresh();
      }
    }

    public TextAnchor TF
    {
      get { return FA; }
      set
      {
        FA = value;
        Refresh();
      }
    }

    public TextFittingMode OF
    {
      get { return IA; }
      set
      {
        IA = value;

        Refresh();
      }
    }

    public HorizontalWrapMode XF
    {
      get { return JA; }
      set
      {
        JA = value;

        Refresh();
      }
    }

    public VerticalWrapMode LF
    {
      get { return EA; }
      set
      {
        EA = value;

        Refresh();
      }
    }

    public DynamicFont QF
    {
      get { return CA; }
      set
      {
        CA = value;

        Refresh();
      }
    }

    public TextSize DF
    {
      get { return RA; }
      set
      {
        RA = value;

        Refresh();
      }
    }

    public LineSpacingSize NF
    {
      get { return HA; }
      set
      {
        HA = value;

        Refresh();
      }
    }

    public TextColor PF
    {
      get { return GA; }
      set
      {
        GA = value;

        Refresh();
      }
    }

    public EffectType ZF
    {
      get { return AA; }
      set
      {
        AA = value;

        Refresh();
      }
    }

    /// <summary>
    /// Content setters share one pattern: create the child, set WI to mark whether a format is in
    /// use, write the content, then drop valueSource and clear Z so neither polling nor Refresh
    /// replaces it.
    /// </summary>
    public void VF(string format, EQF parameter)
    {
      EnsureText();

      text.WI = true;
      text.VF(format, parameter);
      valueSource = null;

      Z = string.Empty;
    }

    public void VF(string format, string parameterValue)
    {
      EnsureText();

      text.WI = true;
      text.VF(format, parameterValue);
      valueSource = null;

      Z = string.Empty;
    }

    public void VF(string format, int parameterValue)
    {
      EnsureText();

      text.WI = true;
      text.VF(format, parameterValue);
      valueSource = null;

      Z = string.Empty;
    }

    public void VF(EQF key)
    {
      EnsureText();

      text.WI = true;
      text.VF(key);
      valueSource = null;

      Z = string.Empty;
    }

    /// <summary>
    /// WI is cleared before UpdateValue so it takes the text.AI branch with these decimals.
    /// shownValue is reset so a current value other than -1 is written now rather than on the next
    /// frame.
    /// </summary>
    public void VF(TNF source, int decimals = 2)
    {
      EnsureText();
      this.valueSource = source;
      shownValue = -1;
      this.valueDecimals = decimals;

      text.WI = false;
      UpdateValue();
      Z = string.Empty;
    }

    /// <summary>
    /// The format stays on the child and the bound value is substituted into it on each change.
    /// valueDecimals keeps its previous value and goes unused, because WI is true.
    /// </summary>
    public void VF(string format, TNF source)
    {
      EnsureText();
      this.valueSource = source;
      shownValue = -1;

      text.WI = true;
      text.VF(format);
      UpdateValue();
      Z = string.Empty;
    }

    public void BF(string format, params object[] args)
    {
      EnsureText();

      text.WI = true;
      text.VF(EQF.JA(format, args));
      valueSource = null;

      Z = string.Empty;
    }

    public void MF(string format, System.Func<string, string> action)
    {
      EnsureText();

      text.WI = true;
      text.VF(EQF.EA(format, action));
      valueSource = null;

      Z = string.Empty;
    }

    public void KI(string v)
    {
      EnsureText();

      text.WI = false;
      text.SI = v;

      this.valueSource = null;
      Z = string.Empty;
    }

    public void AI(int a, int b = 2)
    {
      EnsureText();

      text.WI = false;
      text.AI(a, b);

      this.valueSource = null;
      Z = string.Empty;
    }

    /// <summary>
    /// Returns at once unless a source is bound and its UA differs from shownValue. With WI set,
    /// the integer goes through JQF.EI and becomes the parameter of the child's stored format
    /// text.GI.I; otherwise text.AI writes it with valueDecimals. Example: UA moving from 1200 to
    /// 1250 rewrites the text once, and later frames return early until UA changes again.
    /// </summary>
    private void UpdateValue()
    {
      if (valueSource == null || valueSource.UA == shownValue) return;
      shownValue = (int)valueSource.UA;

      if (text.WI)
      {
        var longNumber = JQF.EI(shownValue);
        text.VF(text.GI.I, longNumber);
      }
      else
      {
        text.AI(shownValue, valueDecimals);
      }
    }

    /// <summary>
    /// Reapplies style and the serialized content on every enable, in the editor too because of
    /// ExecuteInEditMode.
    /// </summary>
    [UsedImplicitly]
    protected override void OnEnable()
    {
      Refresh();
    }

    [UsedImplicitly]
    public void Update()
    {
      UpdateValue();
    }

    /// <summary>
    /// Direct calls always mark the element dirty and apply. Layout getters pass true and return
    /// early unless something is still dirty. Example: a setter's Refresh() applies the style and
    /// clears isDirty, so the preferredWidth and preferredHeight queries that follow skip the work.
    /// </summary>
    private void Refresh(bool from_batching = false)
    {
      isDirty |= !from_batching;

      if (from_batching && !isDirty)
      {
        return;
      }

      EnsureText();

      if (!string.IsNullOrEmpty(Z))
      {
        text.VF(Z);
      }

      text.UF = KA;
      text.TF = FA;

      text.OF = IA;
      text.XF = JA;
      text.LF = EA;

      var collection = XYA.LA;

      text.QF = CA != null ? CA : collection.JA;

      text.color = collection.QA(GA);
      text.OI = collection.NA(GA);
      // TI is set before the effect switch because ScaleOffset scales by it.
      text.TI = collection.PA(RA);

      // Every listed preset sets PI, XI and LI, but only the presets that turn PI on also set ZI
      // and MI. Outline and unlisted values therefore leave ZI and MI as an earlier Refresh set
      // them, and unlisted values turn PI off with a transparent XI.
      switch (AA)
      {
        case EffectType.Shadow:
          text.PI = true;
          text.ZI = collection.DA(GA);
          text.MI = ScaleOffset(0, 3);
          text.XI = new Color(0, 0, 0, 0.25f);
          text.LI = 0.5f;
          break;
        case EffectType.Outline:
          text.PI = false;
          text.XI = collection.DA(GA);
          text.LI = 0.5f;
          break;
        case EffectType.ShadowAndOutline:
          text.PI = true;
          text.ZI = collection.DA(GA);
          text.MI = ScaleOffset(0, 4);
          text.XI = collection.DA(GA);
          text.LI = 0.5f;
          break;
        case EffectType.ShadowAndOutlineLong:
          text.PI = true;
          text.ZI = collection.DA(GA);
          text.MI = ScaleOffset(0, 5);
          text.XI = collection.DA(GA);
          text.LI = 0.5f;
          break;
        case EffectType.MainMenuShadow:
          text.PI = true;
          text.ZI = new Color(0, 0, 0, 0.5f);
          text.MI = ScaleOffset(0, 7);
          text.XI = new Color(0, 0, 0, 0.5f);
          text.LI = 0.5f;
          break;
        case EffectType.OverlayShadow:
          text.PI = true;
          text.ZI = new Color(0, 0, 0, 0.5f);
          text.MI = ScaleOffset(0, 4);
          text.XI = new Color(0, 0, 0, 0.8f);
          text.LI = 0.5f;
          break;
        case EffectType.WoodenLightShadow:
          text.PI = true;
          text.ZI = new Color(0, 0, 0, 0.5f);
          text.MI = ScaleOffset(0, 4);
          text.XI = new Color(0, 0, 0, 0.3f);
          text.LI = 0.5f;
          break;
        case EffectType.WoodenStrongShadow:
          text.PI = true;
          text.ZI = new Color(0, 0, 0, 0.6f);
          text.MI = ScaleOffset(0, 4);
          text.XI = new Color(0, 0, 0, 0.6f);
          text.LI = 0.5f;
          break;
        case EffectType.BigBoyShadow:
          text.PI = true;
          text.ZI = new Color(0, 0, 0, 0.5f);
          text.MI = ScaleOffset(0, 2.5f);
          text.XI = new Color(0, 0, 0, 0.25f);
          text.LI = 0.3f;
          break;
        case EffectType.BattleTextShadow:
          text.PI = true;
          text.ZI = new Color(0, 0, 0, 1);
          text.MI = ScaleOffset(0, 3);
          text.XI = new Color(0, 0, 0, 1);
          text.LI = 0.6f;
          break;
        case EffectType.ShopPriceOutline:
          text.PI = true;
          text.ZI = new Color(0, 0, 0, 0.5f);
          text.MI = ScaleOffset(0, 4);
          text.XI = new Color(0, 0, 0, 0.4f);
          text.LI = 0.4f;
          break;
        default:
          text.PI = false;
          text.XI = Color.clear;
          break;
      }

      // No default case: a LineSpacingSize not listed here leaves NF at its previous value.
      switch (HA)
      {
        case LineSpacingSize.Default:
          text.NF = 12;
          break;
        case LineSpacingSize.Small:
          text.NF = 5;
          break;
        case LineSpacingSize.Tiny:
          text.NF = 2;
          break;
        case LineSpacingSize.None:
          text.NF = -2;
          break;
        case LineSpacingSize.NoneMinus:
          text.NF = -6;
          break;
      }

      // VI mirrors the LI chosen by the effect preset, so it must come after the switch.
      text.VI = text.LI;
      text.BI = 0.5f;

      LayoutRebuilder.MarkLayoutForRebuild(rectTransform);

      isDirty = false;
    }

    /// <summary>
    /// Scales a design offset by TI relative to the MediumRare40 size and negates y. Example: with
    /// TI equal to that size, (0, 3) gives (0, -3); with TI at half of it, (0, -1.5).
    /// </summary>
    private Vector2 ScaleOffset(float x, float y)
    {
      var size = XYA.LA.PA(TextSize.MediumRare40);
      var u = text.TI / size * x;
      var v = text.TI / size * y;
      return new Vector2(u, -v);
    }

    /// <summary>
    /// Builds the child only on the first call and caches rectTransform for Refresh. HI skips this,
    /// so the child must already exist before HI is called.
    /// </summary>
    private void EnsureText()
    {
      if (text == null)
      {
        rectTransform = GetComponent<RectTransform>();

        var layout = QQF.AA(GetComponent<RectTransform>(), Template);
        text = layout.GetComponent<MyText>();
      }
    }

    /// <summary>
    /// Empty because sizes are computed on demand in the preferred getters.
    /// </summary>
    public void CalculateLayoutInputHorizontal() { }

    public void CalculateLayoutInputVertical() { }

    public float minWidth
    {
      get { return 0; }
    }

    public float preferredWidth
    {
      get
      {
        Refresh(true);
        return text.preferredWidth;
      }
    }

    /// <summary>
    /// A flexible size of -1 tells the layout system to ignore it, and min sizes of 0 let the
    /// element shrink below its preferred size.
    /// </summary>
    public float flexibleWidth
    {
      get { return -1; }
    }

    public float minHeight
    {
      get { return 0; }
    }

    public float preferredHeight
    {
      get
      {
        Refresh(true);
        return text.preferredHeight;
      }
    }

    public float flexibleHeight
    {
      get { return -1; }
    }

    public int layoutPriority
    {
      get { return 0; }
    }

    /// <summary>
    /// Measures with the current style and no refresh, while RI forces a full Refresh first.
    /// </summary>
    public float CI(XDF data)
    {
      EnsureText();
      return text.CI(data);
    }

    public int RI(string value)
    {
      Refresh();
      var data = new XDF();
      // The string is wrapped in an XDF with color Color32(1, 1, 1, 1) before text.RI receives it.
      data.SA(value, new Color32(1, 1, 1, 1));
      return text.RI(data);
    }

    public void HI()
    {
      text.EJ();
    }

    public void SetLayoutHorizontal() { }

    public void SetLayoutVertical() { }
  }
}
