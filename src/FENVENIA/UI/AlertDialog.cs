/*
 * Builds a dialog frame from a shared template the first time any setter or OnEnable needs it,
 * then sizes, styles and titles that frame and sends dimmer and close-button clicks to OnClose.
 * Each public setter calls DoPreSetup first; it makes the template only while _titleLabel is still
 * null and caches child objects found by fixed paths. OnEnable reapplies the stored title, open
 * flag, style and dimmer alpha through those setters, then wires clicks and fades the dimmer in.
 * "Contents" and "Buttons" containers are direct children of this object, matched to the
 * template's Frame rects, and AddButton parents buttons under "Buttons".
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace FENVENIA.UI
{
  /// <summary>
  /// ExecuteInEditMode makes OnEnable run in the editor as well, so the template is built there
  /// too.
  /// </summary>
  [RequireComponent(typeof(RectTransform))]
  [ExecuteInEditMode]
  public sealed class AlertDialog : MonoBehaviour
  {
    /// <summary>
    /// Every value except Default has its own fixed frame size in GetSizeDelta; Default leaves the
    /// template's frame size as it is in TransformDialog.
    /// </summary>
    public enum DialogSize
    {
      Default,
      Large,
      Medium,
      ExtraLarge,
      MediumPlus,
      LargeMinus,
      DefaultPlus,
      MediumThin,
      LargeThin,
      MediumThinMinus,
      LargePlus
    }

    /// <summary>
    /// SetupTextStyle reads this; HeroCard hides the background, the title root and the close
    /// button instead of choosing a background style.
    /// </summary>
    public enum DialogStyle
    {
      Default,
      Special,
      HeroCard,
      Bling,
      MysticBling,
      CustomDialog
    }

    /// <summary>
    /// The DimmerAlpha getter treats 0 as unset and returns 0.64 instead, so this value only takes
    /// effect when it is above zero.
    /// </summary>
    [UsedImplicitly]
    [Range(0f, 1f)]
    [SerializeField] float _dimmerAlpha = 0.64f;

    /// <summary>
    /// Runs through Sequencer.SafeInvoke when either the dimmer or the close button is clicked.
    /// </summary>
    public System.Action OnClose;

    /// <summary>
    /// Width and height pairs that are assigned as sizeDelta to the template's Frame, and to
    /// Contents when its rect is set manually.
    /// </summary>
    private static readonly Vector2 _defaultSize = new Vector2(846, 743);
    private static readonly Vector2 _largeSize = new Vector2(1000, 1500);
    private static readonly Vector2 _largeMinusSize = new Vector2(1000, 1300);
    private static readonly Vector2 _mediumPlusSize = new Vector2(1000, 1100);
    private static readonly Vector2 _mediumSize = new Vector2(1000, 900);
    private static readonly Vector2 _extraLargeSize = new Vector2(1040, 1550);
    private static readonly Vector2 _defaultPlusSize = new Vector2(1000, 743);
    private static readonly Vector2 _mediumThinSize = new Vector2(900, 1100);
    private static readonly Vector2 _largeThinSize = new Vector2(900, 1500);
    private static readonly Vector2 _mediumThinMinusSize = new Vector2(900, 1000);
    private static readonly Vector2 _largePlusSize = new Vector2(1000, 1600);

    private static readonly DialogPrefabDefinition _templateDefinition = new DialogPrefabDefinition("DialogFrameTemplate");

    /// <summary>
    /// DoPreSetup fills these; a non-null _titleLabel marks that the template is already built.
    /// </summary>
    private NGUILabel _titleLabel;
    private SimpleButton _dimmerButton;
    private Image _dimmerImage;
    private SimpleButton _closeButton;
    private NonDrawingImage _androidBackground;
    [UsedImplicitlyAttribute]
    [SerializeField]
    private DialogSize _size;
    [SerializeField]
    [UsedImplicitlyAttribute]
    private DialogStyle _style;
    [SerializeField]
    [UsedImplicitlyAttribute]
    private bool _isDialogCustomPanel;
    /// <summary>
    /// When true, Contents is resized to the frame size for _size and centred at anchoredPosition
    /// zero.
    /// </summary>
    [UsedImplicitlyAttribute]
    [SerializeField]
    private bool _isRectSetManualy;
    private RectTransform _contentRoot;
    private GameObject _titleRootObject;
    private GameObject _titleLineObject;
    private GameObject _bannerObject;
    private GameObject _borderObject;
    private GameObject _freeGlowObject;
    private GameObject _freeGlowPurpleObject;
    private GameObject _bannerPurpleObject;
    private LocalizedText _title;
    private bool _immidateOpen;

    [UsedImplicitlyAttribute]
    void OnEnable()
    {
      SetupThisDialog();

      // Assigning replaces any earlier handler, so enabling the dialog repeatedly does not stack
      // handlers.
      _dimmerButton.Click = OnClickAction;
      _closeButton.Click = OnClickAction;

      _dimmerButton.FadeIn(0.3f);
    }

    /// <summary>
    /// ImmidateOpen runs before Style, so HeroCard can hide the close button after ImmidateOpen has
    /// shown it. Style also runs after Title, so HeroCard hides the title root too. DimmerAlpha =
    /// DimmerAlpha sends the getter's value, with its 0.64 fallback, to the image.
    /// </summary>
    private void SetupThisDialog()
    {
      Title = _title;
      ImmidateOpen = _immidateOpen;
      Style = _style;
      DimmerAlpha = DimmerAlpha;
    }

    /// <summary>
    /// DoPreSetup can be called any number of times; only the first call, made while _titleLabel is
    /// null, builds anything.
    /// </summary>
    private void DoPreSetup()
    {
      if (_titleLabel != null)
      {
        return;
      }

      var rectTransform = this.GetComponent<RectTransform>();
      var template = rectTransform.MakeFromTemplate(_templateDefinition);
      // TransformDialog finds "TemplateContents" by name under this transform, so it depends on
      // the template made just above being there.
      TransformDialog();
      rectTransform.UpdateLayout();

      _titleLabel = template.Find("Frame/Title/Title").GetComponent<NGUILabel>();
      _dimmerButton = template.Find("Dimmer").GetComponent<SimpleButton>();
      _dimmerImage = _dimmerButton.GetComponent<Image>();
      _closeButton = template.Find("Frame/CloseButton").GetComponent<SimpleButton>();
      _androidBackground = template.Find("Frame/BackgroundImage").GetComponent<NonDrawingImage>();

      _titleRootObject = template.Find("Frame/Title").gameObject;
      _titleLineObject = template.Find("Frame/Title/TitleLine").gameObject;
      _bannerObject = template.Find("Frame/Title/Banner").gameObject;
      _borderObject = template.Find("Frame/Border").gameObject;
      _freeGlowObject = template.Find("Frame/Title/FreeGlow").gameObject;
      _freeGlowPurpleObject = template.Find("Frame/Title/FreeGlowPurple").gameObject;
      _bannerPurpleObject = template.Find("Frame/Title/BannerPurple").gameObject;

      // If TransformDialog has already created Contents and Buttons for a non-Default size, these
      // calls find those children by name and match them again instead of creating copies.
      _contentRoot = CreateContentWithMargin(template, "Contents", 2, null);

      if (_isRectSetManualy)
        SetContentRectPosition();

      // The lambda passes the template Buttons frame's HorizontalLayoutGroup to
      // SetHorizontalLayoutGroup on the button container.
      _buttonBoxRoot = CreateContentWithMargin(template, "Buttons", 3, (contentFrame, button) =>
      {
        button.SetHorizontalLayoutGroup(contentFrame.GetComponent<HorizontalLayoutGroup>());
      });
    }

    /// <summary>
    /// Called both from DoPreSetup and from the Size setter. It resizes the template Frame and then
    /// matches Contents and Buttons to the resized frame.
    /// </summary>
    void TransformDialog()
    {
      if (_size == DialogSize.Default)
        return;

      var rectTransform = transform.Find("TemplateContents/Frame").GetComponent<RectTransform>();

      rectTransform.sizeDelta = GetSizeDelta(_size);

      var template = transform.Find("TemplateContents");

      _contentRoot = CreateContentWithMargin(template, "Contents", 2, null);

      if (_isRectSetManualy)
        SetContentRectPosition();

      _buttonBoxRoot = CreateContentWithMargin(template, "Buttons", 3, (contentFrame, button) =>
      {
        button.SetHorizontalLayoutGroup(contentFrame.GetComponent<HorizontalLayoutGroup>());
      });
    }

    /// <summary>
    /// For Default this uses 846×743, the default branch of GetSizeDelta.
    /// </summary>
    void SetContentRectPosition()
    {
      _contentRoot.sizeDelta = GetSizeDelta(_size);
      _contentRoot.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Example: MediumThin returns 900×1100. Default, and any value without its own case, returns
    /// 846×743.
    /// </summary>
    Vector2 GetSizeDelta(DialogSize size)
    {
      switch (size)
      {
        case DialogSize.Large:
          return _largeSize;
        case DialogSize.ExtraLarge:
          return _extraLargeSize;
        case DialogSize.MediumPlus:
          return _mediumPlusSize;
        case DialogSize.LargeMinus:
          return _largeMinusSize;
        case DialogSize.Medium:
          return _mediumSize;
        case DialogSize.DefaultPlus:
          return _defaultPlusSize;
        case DialogSize.MediumThin:
          return _mediumThinSize;
        case DialogSize.LargeThin:
          return _largeThinSize;
        case DialogSize.MediumThinMinus:
          return _mediumThinMinusSize;
        case DialogSize.LargePlus:
          return _largePlusSize;
        default:
          return _defaultSize;
      }
    }

    /// <summary>
    /// Each case only changes the objects it names; everything else keeps the state the template or
    /// an earlier style left it in.
    /// </summary>
    void SetupTextStyle()
    {
      switch (_style)
      {
        case DialogStyle.Default:
          _androidBackground.Style = BackgroundStyle.DialogCommon;
          break;
        case DialogStyle.Special:
          _androidBackground.Style = BackgroundStyle.DialogSpecial;
          break;
        case DialogStyle.HeroCard:
          _androidBackground.gameObject.SetActive(false);
          _titleRootObject.SetActive(false);
          _closeButton.gameObject.SetActive(false);
          break;
        case DialogStyle.Bling:
          _androidBackground.Style = BackgroundStyle.DialogCommon;
          _bannerObject.SetActive(true);
          _freeGlowObject.SetActive(true);
          _borderObject.SetActive(true);
          break;
        case DialogStyle.MysticBling:
          _androidBackground.Style = BackgroundStyle.DialogSpecial;
          _bannerPurpleObject.SetActive(true);
          _freeGlowPurpleObject.SetActive(true);
          break;
        case DialogStyle.CustomDialog:
          _androidBackground.Style = BackgroundStyle.Empty;
          _bannerPurpleObject.SetActive(false);
          _freeGlowPurpleObject.SetActive(false);
          _borderObject.SetActive(false);
          break;
      }
    }

    /// <summary>
    /// Transform.Find with a plain name searches only direct children. A missing container is
    /// created, and an existing one is reused. In both cases it is then matched to the template's
    /// "Frame/&lt;name&gt;" rect, and onMatch receives the template frame object and the container
    /// object.
    /// </summary>
    RectTransform CreateContentWithMargin(Transform template, string name, int index, Action<GameObject, GameObject> onMatch = null)
    {
      var content = transform.Find(name);
      RectTransform contentRoot;

      if (content == null)
      {
        var go = new GameObject(name);
        // Layer 5 is Unity's built-in UI layer.
        go.layer = 5;
        go.transform.SetParent(transform, false);
        contentRoot = go.AddComponent<RectTransform>();
      }
      else
      {
        contentRoot = content.GetComponent<RectTransform>();
        // The sibling index is applied only to a container that already existed; a newly created
        // one stays last among the children.
        contentRoot.SetSiblingIndex(index);
      }

      var contentFrame = template.Find("Frame/" + name).GetComponent<RectTransform>();

      contentRoot.MatchTo(contentFrame, template);

      if (onMatch != null)
      {
        onMatch(contentFrame.gameObject, contentRoot.gameObject);
      }

      return contentRoot;
    }

    /// <summary>
    /// The setter only changes the image alpha and does not store the value in _dimmerAlpha, so the
    /// next OnEnable applies the serialized value again.
    /// </summary>
    public float DimmerAlpha
    {
      get
      {
        return _dimmerAlpha > 0f ? _dimmerAlpha : 0.64f;
      }
      set
      {
        DoPreSetup();

        _dimmerImage.SetAlpha(value);
      }
    }

    /// <summary>
    /// A null title shows LocalizedTexts.Empty on the label. The title root is hidden when the
    /// value is null or its key is empty, and the title line is hidden for custom panels.
    /// </summary>
    public LocalizedText Title
    {
      set
      {
        DoPreSetup();

        _title = value ?? LocalizedTexts.Empty;

        _titleLabel.SetMessage(_title);
        _titleRootObject.SetActive(value != null && !string.IsNullOrEmpty(value.Key));
        _titleLineObject.SetActive(!_isDialogCustomPanel);
      }
    }

    /// <summary>
    /// True enables the dimmer button component and shows the close button; false disables the
    /// dimmer button and hides the close button.
    /// </summary>
    public bool ImmidateOpen
    {
      get
      {
        return _immidateOpen;
      }
      set
      {
        DoPreSetup();

        _immidateOpen = value;

        _dimmerButton.enabled = value;
        _closeButton.gameObject.SetActive(value);
      }
    }

    /// <summary>
    /// DoPreSetup may already run TransformDialog with the old size on the first call;
    /// TransformDialog then runs again with the new size.
    /// </summary>
    public DialogSize Size
    {
      set
      {
        DoPreSetup();

        _size = value;

        TransformDialog();
      }
    }

    public DialogStyle Style
    {
      set
      {
        DoPreSetup();

        _style = value;

        SetupTextStyle();
      }
    }

    /// <summary>
    /// Stays null until DoPreSetup has run, through OnEnable or any setter.
    /// </summary>
    public RectTransform ButtonBox
    {
      get
      {
        return _buttonBoxRoot;
      }
    }

    RectTransform _buttonBoxRoot;

    /// <summary>
    /// Parents the component with worldPositionStays false, so it keeps its local layout values.
    /// The button box must already exist.
    /// </summary>
    public void AddButton(MonoBehaviour component)
    {
      component.transform.SetParent(_buttonBoxRoot, false);
    }

    void OnClickAction()
    {
      Sequencer.SafeInvoke(OnClose);
    }
  }
}
