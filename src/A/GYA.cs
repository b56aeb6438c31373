/*
 * Shows one troop portrait, built from a template that is instantiated under this object on first
 * use, and keeps it in step with a TroopState and display flags. Each setter marks the view dirty
 * and tries to refresh at once. Refresh also runs on Awake, OnEnable and every Update, but it only
 * works while dirty, active in the hierarchy and given a troop. Pointer handlers pass clicks to LF
 * and shrink the portrait while pressed, the info button leads to TC, and the layout methods size
 * this object to the template's preferred size.
 */
using System.Collections.Generic;
using System.Text;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A {
  [ExecuteInEditMode]
  public sealed class GYA : Service, IPointerUpHandler, IPointerClickHandler, IPointerDownHandler, ILayoutElement, IEventSystemHandler, ILayoutSelfController, ILayoutController {
    private static readonly DQF Template = new DQF("TroopPortraitTemplate");

    public System.Action LF;

    /// <summary>
    /// When false, clicks and press scaling are ignored; GJF changes it without marking the view
    /// dirty.
    /// </summary>
    private bool _active = true;

    public System.Action TC;

    public TroopState CJF {
      get {
        return _troopStateCopy;
      }
      set {
        _troopStateCopy = value;
        MarkDirty();
      }
    }

    public bool RJF {
      get {
        return _isHighlighted;
      }
      set {
        // The highlight object exists only after the template is built, so initialization has to
        // come first.
        EnsureInitialized();
        _isHighlighted = value;
        _highlight.SetActive(_isHighlighted);
        MarkDirty();
      }
    }

    public bool ORF {
      get {
        return _isCompact;
      }
      set {
        _isCompact = value;
        MarkDirty();
      }
    }

    public bool YJF {
      get {
        return _showTeamMembersInfo;
      }
      set {
        _showTeamMembersInfo = value;
        MarkDirty();
      }
    }

    public bool GJF {
      get {
        return _active;
      }
      set {
        _active = value;
      }
    }

    public bool TJF {
      get {
        return _showInfoButton;
      }
      set {
        _showInfoButton = value;
        MarkDirty();
      }
    }

    /// <summary>
    /// Builds a string with a space before each id, e.g. [2, 5] gives " 2 5". An empty list counts
    /// as not in a team and hides the team label.
    /// </summary>
    public void OJF(List<int> a) {
      StringBuilder stringBuilder = new StringBuilder();

      for (int i = 0; i < a.Count; i++) {
        stringBuilder.Append(" ");
        stringBuilder.Append(a[i]);
      }

      _teamIds = stringBuilder.ToString();

      _isInTeam = (a.Count > 0);

      EnsureInitialized();
      _teamsNumberStateDisplay.transform.parent.gameObject.SetActive(_isInTeam);
      MarkDirty();
    }

    /// <summary>
    /// The level label serves as the marker that EnsureInitialized has run.
    /// </summary>
    private bool IsInitialized {
      get {
        return _levelLabelStateDisplay != null;
      }
    }

    [UsedImplicitlyAttribute]
    protected override void Awake() {
      base.Awake();
      Refresh();
    }

    [UsedImplicitlyAttribute]
    private void OnEnable() {
      EnsureInitialized();
      // Reassigned on every enable, so the info button keeps routing to NJF and from there to TC.
      _infoButton.LF = NJF;
      Refresh();
    }

    [UsedImplicitlyAttribute]
    private void Update() {
      Refresh();
    }

    private void Refresh() {
      // A refresh skipped while inactive leaves the flag set, so the view catches up in OnEnable
      // or the next Update.
      if (!_isDirty) {
        return;
      }

      if (!gameObject.activeInHierarchy) {
        return;
      }

      if (CJF == null) {
        return;
      }

      EnsureInitialized();

      TroopConfiguration a = _logicLookupTables.PA.Battle.Troops[CJF.Id];

      _levelLabelStateDisplay.KI(CJF.Level.ToString("D"));

      string troopId = CJF.Id;

      Sprite troopSprite = _logicLookupTables.VA.UA[troopId].I();

      for (int i = 0, num = _troopImages.Count; i < num; i++) {
        Image troopImage = _troopImages[i];
        troopImage.sprite = troopSprite;
      }

      _elementImage.sprite = _logicLookupTables.VA.I[a.Element].GA;
      _frameImage.color = _logicLookupTables.VA.I[a.Element].Z;

      // Star row width is the star sprite width times rarity, e.g. a 24×24 sprite at rarity 3
      // gives 72×24.
      Vector2 vector = Vector2.Scale(_spriteSize, new Vector2(a.Rarity, 1f));
      _starsHolder.sizeDelta = vector;

      _highlight.SetActive(RJF);

      _teamsNumberStateDisplay.transform.parent.gameObject.SetActive(_isInTeam);

      _equippedVisualIndicator.SetActive(_showTeamMembersInfo);
      if (_isInTeam) {
        _teamsNumberStateDisplay.VF("heroportrait.team", _teamIds);
      }
      _infoButton.gameObject.SetActive(_showInfoButton);
      _infoButton.UMA(!_showTeamMembersInfo);

      // This resets any press scale from OnPointerDown, so a refresh while the portrait is held
      // shows it at full size.
      _rectTransform.localScale = Vector3.one;
      _isDirty = false;
    }

    private void MarkDirty() {
      _isDirty = true;
      // Refreshing right away lets property changes show without waiting for Update.
      Refresh();
    }

    private void EnsureInitialized() {
      if (IsInitialized) {
        return;
      }

      _root = GetComponent<RectTransform>();

      // The template's RectTransform holds all the visuals; _root is this object's own
      // RectTransform, which the layout methods resize.
      _rectTransform = QQF.AA(transform, Template).GetComponent<RectTransform>();

      _troopImages = new List<Image>();
      _troopImages.Add(_rectTransform.Find("Fill/TroopFormation/Troop1").GetComponent<Image>());

      _levelLabelStateDisplay = _rectTransform.Find("LevelGroup/LevelNumber").GetComponent<AYA>();
      _infoButton = _rectTransform.Find("InfoButton").GetComponent<XHA>();
      _highlight = _rectTransform.Find("Highlight").gameObject;
      _equippedVisualIndicator = _rectTransform.Find("CharacterEquipped").gameObject;

      _starsHolder = _rectTransform.Find("Stars").GetComponent<RectTransform>();
      // The star sprite's size is read once here and reused in Refresh as the width of one star.
      _spriteSize = _starsHolder.GetComponent<Image>().sprite.rect.size;

      _elementImage = _rectTransform.Find("Element").GetComponent<Image>();
      _frameImage = _rectTransform.Find("Frame").GetComponent<Image>();
      _teamsNumberStateDisplay = _rectTransform.Find("Teams/Text").GetComponent<AYA>();
    }

    public void OnPointerClick(PointerEventData eventData) {
      if (_active) {
        GVN.I(LF);
      }
    }

    public void OnPointerDown(PointerEventData eventData) {
      if (!_active) {
      } else {
        // Scales the template child to 95% while pressed; OnPointerUp restores it.
        _rectTransform.localScale = Vector3.one*0.95f;
      }
    }

    public void OnPointerUp(PointerEventData eventData) {
      if (_active) {
        _rectTransform.localScale = Vector3.one;
      }
    }

    public void NJF() {
      GVN.I(TC);
    }

    /// <summary>
    /// Sets this object's width to the template child's preferred width from LayoutUtility, so the
    /// portrait takes the size its template asks for.
    /// </summary>
    public void SetLayoutHorizontal() {
      EnsureInitialized();
      _root.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, preferredWidth);
    }

    public void SetLayoutVertical() {
      EnsureInitialized();
      _root.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, preferredHeight);
    }

    /// <summary>
    /// Calculating layout input resizes the root directly.
    /// </summary>
    public void CalculateLayoutInputHorizontal() {
      SetLayoutHorizontal();
    }

    public void CalculateLayoutInputVertical() {
      SetLayoutVertical();
    }

    /// <summary>
    /// Size values are read from the template child, so EnsureInitialized must have run first.
    /// </summary>
    public float minWidth {
      get {
        return LayoutUtility.GetMinWidth(_rectTransform);
      }
    }

    public float preferredWidth {
      get {
        return LayoutUtility.GetPreferredWidth(_rectTransform);
      }
    }

    public float flexibleWidth {
      get {
        return -1f;
      }
    }

    public float minHeight {
      get {
        return LayoutUtility.GetMinHeight(_rectTransform);
      }
    }

    public float preferredHeight {
      get {
        return LayoutUtility.GetPreferredHeight(_rectTransform);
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

    private TroopState _troopStateCopy;

    private Image _elementImage;

    private Image _frameImage;

    private RectTransform _starsHolder;

    private AYA _teamsNumberStateDisplay;

    [SXF]
    private OWA _logicLookupTables;

    private RectTransform _root;
    private RectTransform _rectTransform;
    private List<Image> _troopImages;

    private GameObject _equippedVisualIndicator;

    private GameObject _highlight;

    private AYA _levelLabelStateDisplay;

    private XHA _infoButton;

    private bool _isHighlighted;

    private bool _isCompact;

    private bool _showTeamMembersInfo;

    private bool _isInTeam;

    private bool _isDirty = true;

    private bool _showInfoButton;

    private Vector2 _spriteSize;

    private string _teamIds;
  }
}
