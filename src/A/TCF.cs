/*
 * Drives a two-level map screen: a world view where each province view is enabled with a tint and
 * a flag, and a province view where the camera frames one province and pooled level buttons and
 * dots are laid out inside it. XF must run first. It stores the controller and map configuration,
 * creates a 1024x1024 mask render texture, builds one province object per configured province,
 * places titan and boss entries, draws the mask and opens the initial view. FI and ShowProvince
 * switch views through Transition, which either applies the switch at once or runs a tagged fade
 * coroutine that performs it at the midpoint. selectedView and selectedProvince hold the open
 * province, and ReleaseProvinceContent returns that province's buttons and dots to their pools.
 */
namespace A {
  using System.Collections.Generic;
  using System.Linq;
  using GameLogic.Map;
  using JetBrains.Annotations;
  using UnityEngine;
  using UnityEngine.UI;

  public sealed class TCF : MonoBehaviour {
    [SerializeField] [UsedImplicitly] AYA I;
    [UsedImplicitly] [SerializeField] AYA Z;
    [UsedImplicitly] [SerializeField] Image KA;
    [UsedImplicitly] [SerializeField] RectTransform AA;
    [SerializeField] [UsedImplicitly] RectTransform FA;
    [SerializeField] [UsedImplicitly] RectTransform IA;
    [UsedImplicitly] [SerializeField] ECF JA;
    [SerializeField] [UsedImplicitly] Image EA;
    [SerializeField] [UsedImplicitly] RectTransform CA;
    [SerializeField] [UsedImplicitly] Sprite RA;
    [UsedImplicitly] [SerializeField] Sprite HA;
    [SerializeField] [UsedImplicitly] Material GA;
    [SerializeField] [UsedImplicitly] Material YA;
    [SerializeField] [UsedImplicitly] UCF SA;
    [UsedImplicitly] [SerializeField] CGA WA;
    [SerializeField] [UsedImplicitly] RectTransform TA;
    [SerializeField] [UsedImplicitly] XHA UA;
    [SerializeField] [UsedImplicitly] CanvasGroup OA;
    [SerializeField] [UsedImplicitly] CanvasGroup XA;
    [SerializeField] [UsedImplicitly] Image LA;
    public Color QA;
    public Color NA;
    [UsedImplicitly] [SerializeField] [Header("Boss Graphics")] RectTransform ZA;
    [SerializeField] [UsedImplicitly] RectTransform VA;
    ICF owner;
    MapClientConfiguration mapData;
    DCF mapCamera;
    /// <summary>
    /// ReleaseProvinceContent only does work while this is set, so it must be cleared after
    /// releasing, not before.
    /// </summary>
    XCF selectedView;
    JCF maskRenderer;
    ProvinceData selectedProvince;
    RenderTexture maskTexture;
    /// <summary>
    /// Native handle captured when maskTexture was created. EnsureMaskTexture rebuilds the texture
    /// when the live handle no longer matches it.
    /// </summary>
    System.IntPtr maskTexturePointer;
    /// <summary>
    /// Shared by Transition, which runs the fade under this tag, and UI, which ignores taps while a
    /// task with this tag is active.
    /// </summary>
    TaskTag zoomAnimation = new TaskTag("map_zoom_in_out");
    readonly ProvinceIdToView provinceViews = new ProvinceIdToView();
    readonly LevelIndexToButton levelButtons = new LevelIndexToButton();
    List<Image> dotImages = new List<Image>();
    readonly TitanIdToButton titanButtons = new TitanIdToButton();
    /// <summary>
    /// One-shot request, consumed by the first FI call, which then frames the current province.
    /// </summary>
    bool focusCurrentProvince;
    string currentProvinceId;
    /// <summary>
    /// Only recomputed when a titan button is placed. UpdateTitanButton also requires at least one
    /// button, so a stale value has no effect when none is placed.
    /// </summary>
    bool titanAttackable;
    /// <summary>
    /// Index of the next titan button FocusNextTitan will frame. It is reset to 0 on each switch to
    /// the world view.
    /// </summary>
    int titanFocusIndex;
    bool showingWorld;
    public float DA = 8f;
    public float PA = 20f;

    public bool ShowingWorld {
      get { return showingWorld; }
      private set {
        showingWorld = value;
      }
    }

    public void XF(ICF controller, MapClientConfiguration map, bool focusCurrent, bool showWorld) {
      owner = controller;
      mapData = map;
      mapCamera = AA.GetComponent<DCF>();
      // Showing the world also sets the focus flag, so the first FI call frames the current
      // province.
      focusCurrentProvince = focusCurrent || showWorld;
      var currentLevel = owner.NNF.BA.CurrentLevelId;
      // When CurrentLevelId.IsAfterLast is set, the province of the last configured level is used
      // instead of the current level's.
      currentProvinceId = currentLevel.IsAfterLast ? mapData.IA.Levels.Last().ProvinceId : currentLevel.ProvinceId;
      if (showWorld) {
        FI(false);
      }
      // The texture must exist before RenderProvinceMask draws into it. BuildProvinces must also
      // run first, because it creates the XCF children the mask passes iterate.
      EnsureMaskTexture();
      BuildProvinces();
      BuildTitans(owner.JDI.DNF);
      RenderProvinceMask();
      ShowInitialView();
      // Passes JA with 12 and EA with 20 to PoolManager.AA. These are the same prefabs that
      // ShowProvince and AddLevelButton take from PoolManager.FA.
      PoolManager.AA(JA, 12);
      PoolManager.AA(EA, 20);
    }

    [UsedImplicitly]
    void OnEnable() {
      // Rebuilds the titan entries on each enable and subscribes to MN so later changes rebuild
      // them. OnDisable removes the same handler.
      BuildTitans(owner.JDI.DNF);
      owner.JDI.MN += OnTitanChanged;
    }

    [UsedImplicitly]
    void OnDisable() {
      owner.JDI.MN -= OnTitanChanged;
    }

    void ShowInitialView() {
      if (selectedProvince != null && selectedView != null)
        ShowProvince();
      else
        FI();
    }

    /// <summary>
    /// Clears maskTexture to black, then draws the XCF children under FA whose province progress.JA
    /// reports false: their LA meshes with GA tinted red, then their DA meshes tinted green.
    /// Children without XCF, such as the flags, are skipped.
    /// </summary>
    void RenderProvinceMask() {
      Graphics.SetRenderTarget(maskTexture);
      GL.Clear(false, true, Color.black);
      GA.color = Color.red;
      if (GA.SetPass(0)) {
        var count = FA.childCount;
        var progress = owner.NNF.BA;
        for (var i = 0; i < count; i++) {
          var view = FA.GetChild(i).GetComponent<XCF>();
          if (view != null && !progress.JA(view.ProvinceId))
            Graphics.DrawMeshNow(view.LA(), Vector3.zero, Quaternion.identity);
        }
      }
      GA.color = Color.green;
      if (GA.SetPass(0)) {
        var count = FA.childCount;
        var progress = owner.NNF.BA;
        for (var i = 0; i < count; i++) {
          var view = FA.GetChild(i).GetComponent<XCF>();
          if (view != null && !progress.JA(view.ProvinceId))
            Graphics.DrawMeshNow(view.DA(), Vector3.zero, Quaternion.identity);
        }
      }
      // YA is applied twice through a temporary 1024x1024 texture, first with a horizontal offset
      // and then a vertical one, so the result ends back in maskTexture. The offset is one ninth
      // of a texel: 1/1024/9, about 0.000109 in UV units.
      Graphics.SetRenderTarget(null);
      var temporary = RenderTexture.GetTemporary(1024, 1024, 0, RenderTextureFormat.ARGB32);
      YA.SetVector("_Offset", (Vector2.right / 1024) / 9);
      Graphics.Blit(maskTexture, temporary, YA);
      YA.SetVector("_Offset", (Vector2.up / 1024) / 9);
      Graphics.Blit(temporary, maskTexture, YA);
      RenderTexture.ReleaseTemporary(temporary);
    }

    /// <summary>
    /// Returns early only when the texture exists, is created and still has the native handle
    /// recorded at creation. Otherwise a new texture is made and bound to the mask renderer,
    /// visible only while the world view shows. RenderProvinceMask must run afterwards to fill it.
    /// </summary>
    void EnsureMaskTexture() {
      if (maskTexture != null && maskTexture.IsCreated() && maskTexture.GetNativeTexturePtr() == maskTexturePointer)
        return;
      maskTexture = new RenderTexture(1024, 1024, 0, RenderTextureFormat.ARGB32);
      maskTexture.Create();
      maskTexture.DiscardContents();
      maskTexturePointer = maskTexture.GetNativeTexturePtr();
      ApplyMaskTexture(ShowingWorld);
    }

    /// <summary>
    /// maskRenderer is fetched from AA on first use. Passing null detaches the mask, while NA is
    /// still supplied as its color.
    /// </summary>
    void ApplyMaskTexture(bool visible) {
      if (maskRenderer == null)
        maskRenderer = AA.GetComponent<JCF>();
      maskRenderer.XA(visible ? maskTexture : (RenderTexture) null, NA);
    }

    /// <summary>
    /// If views already exist, they are refreshed in place. If none exist, FA is passed to
    /// ChameleonUtil.GA, and one GameObject with an XCF plus one instantiated SA flag is created
    /// per province in configuration order. Each flag sits at its view's WA center plus the
    /// province's FlagPosition, and its callback routes to UI(view).
    /// </summary>
    void BuildProvinces() {
      ReleaseProvinceContent();
      if (provinceViews.Any())
        RefreshProvinces();
      else {
        ChameleonUtil.GA(FA);
        provinceViews.Clear();
        var provinces = mapData.IA.Provinces;
        for (var index = 0; index < provinces.Count; index++) {
          var provinceId = provinces.GetAt(index).Key;
          var provinceObject = new GameObject(provinceId);
          provinceObject.name = provinceId;
          provinceObject.transform.SetParent(FA, false);
          var completed = owner.NNF.BA.JA(provinceId);
          var view = provinceObject.AddComponent<XCF>();
          view.TA(mapData, provinceId, completed, this);
          var flag = Instantiate(SA);
          var province = mapData.FA[provinceId];
          flag.WA(province, index, completed, provinceId == currentProvinceId && !owner.NNF.BA.CurrentLevelId.IsAfterLast, () => UI(view));
          flag.transform.SetParent(FA, false);
          flag.transform.localPosition = view.WA.center + (Vector3) province.FlagPosition;
          view.KA = flag;
          // Rebinds the selection to the new view when a province was open before the rebuild.
          if (selectedProvince != null && selectedProvince.Id == provinceId)
            selectedView = view;
          provinceViews.Add(provinceId, view);
        }
      }
    }

    /// <summary>
    /// On a count mismatch the views are dropped and BuildProvinces runs again; with the collection
    /// now empty it takes its creation path, so the call chain ends there. Otherwise each view and
    /// its flag are updated with current progress, using the view's position in provinceViews as
    /// the index.
    /// </summary>
    void RefreshProvinces() {
      var provinces = mapData.IA.Provinces;
      if (provinceViews.Count != provinces.Count) {
        ChameleonUtil.GA(FA);
        provinceViews.Clear();
        BuildProvinces();
      } else
        for (var index = 0; index < provinceViews.Count; index++) {
          var provinceId = provinceViews.ElementAt(index).Key;
          var view = provinceViews.ElementAt(index).Value;
          var completed = owner.NNF.BA.JA(provinceId);
          view.UA(completed);
          var province = mapData.FA[provinceId];
          view.KA.WA(province, index, completed, provinceId == currentProvinceId && !owner.NNF.BA.CurrentLevelId.IsAfterLast, () => UI(view));
        }
    }

    void OnTitanChanged(bool changed) {
      BuildTitans(owner.JDI.DNF);
    }

    /// <summary>
    /// Called from XF, OnEnable and the MN event. At most one button is placed, and only when the
    /// titan's MapPositionIndex is within mapData.Z.
    /// </summary>
    void BuildTitans(TitanBattle titan) {
      ChameleonUtil.GA(IA);
      titanButtons.Clear();
      if (titan != null && mapData.Z.Count > titan.MapPositionIndex) {
        var button = Instantiate(CA);
        button.SetParent(IA, false);
        button.localPosition = mapData.Z[titan.MapPositionIndex];
        titanButtons.Add(titan.Id, button);
        // Attackable requires PlayerDamage <= 0, YA > 0 and the current NNF time before
        // EscapeTime.
        titanAttackable = titan.PlayerDamage <= 0 && titan.YA > 0 &&
          owner.NNF.Time < titan.EscapeTime;
        // Converts cooldown hours to seconds, so 8 hours gives 28800.
        button.GetComponent<CCF>().SA(titan, owner.NNF, this, owner.IDI, owner.PNF.Alliance.TitanCooldownHours * 3600);
      }
      UpdateTitanButton();
      BuildBossEntry();
    }

    /// <summary>
    /// Built only when owner.EDI is set. The entry sits at the first Z position, with the
    /// "titan_beholder" template instantiated beneath it 40 units lower, and its LF is set to
    /// owner.QDI.
    /// </summary>
    void BuildBossEntry() {
      if (!owner.EDI)
        return;
      var entry = Instantiate(UA);
      entry.transform.SetParent(IA, false);
      entry.transform.localPosition = mapData.Z[0];
      var template = owner.IDI.FA.JA("titan_beholder").Z;
      var graphic = Instantiate(template, entry.transform, false);
      graphic.localScale = Vector3.one;
      graphic.anchoredPosition = new Vector2(0, -40);
      entry.LF = owner.QDI;
    }

    /// <summary>
    /// SEF requires at least one titan button and an attackable titan.
    /// </summary>
    void UpdateTitanButton() {
      WA.LF = FocusNextTitan;
      WA.SEF = titanButtons.Count > 0 && titanAttackable;
    }

    /// <summary>
    /// The index is wrapped by the button count before use and advanced afterwards, so with two
    /// buttons successive calls frame 0, 1, 0. The button position is converted into TA's local
    /// space before being passed to the camera.
    /// </summary>
    void FocusNextTitan() {
      var buttons = titanButtons.Values.ToArray();
      titanFocusIndex = titanFocusIndex % buttons.Length;
      var target = buttons[titanFocusIndex];
      var localPoint = TA.InverseTransformPoint(target.position);
      mapCamera.KF(localPoint, 0.2f, null);
      titanFocusIndex++;
    }

    /// <summary>
    /// Switches to the world view, animated only when requested and owner.CDI is false. The switch
    /// callback shows the mask, every view and flag, and the titan layer and WA. It tints views
    /// whose province progress.JA reports false with QA and the rest clear, and hides both boss
    /// graphics.
    /// </summary>
    public void FI(bool animate = false) {
      ShowingWorld = true;
      var animated = animate && !owner.CDI;
      var progress = owner.NNF.BA;
      I.gameObject.SetActive(false);
      Z.gameObject.SetActive(false);
      KA.gameObject.SetActive(false);
      owner.IGF();
      mapCamera.JF(animated);
      if (animated)
        AnimateLevelButtons(UYA.GA.Z.Duration);
      Transition(false, animated, () => {
        ApplyMaskTexture(true);
        foreach (var view in provinceViews.Values) {
          view.enabled = true;
          view.color = progress.JA(view.ProvinceId) ? Color.clear : QA;
          view.KA.gameObject.SetActive(true);
        }
        ZA.gameObject.SetActive(false);
        VA.gameObject.SetActive(false);
        IA.gameObject.SetActive(true);
        WA.gameObject.SetActive(true);
        UpdateTitanButton();
        titanFocusIndex = 0;
        ReleaseProvinceContent();
        // Must follow ReleaseProvinceContent, which does nothing once selectedView is null.
        ClearSelection();
      });
      // One-shot framing of the current province's bounds, done without animation.
      if (focusCurrentProvince) {
        focusCurrentProvince = false;
        var province = mapData.FA[currentProvinceId];
        var bounds = province.GetBounds(mapData.I);
        mapCamera.EF();
        mapCamera.BA(bounds, false, 1, false);
      }
    }

    public void II() {
      mapCamera.EF();
      mapCamera.QA.position = new Vector2(-297, 93);
    }

    /// <summary>
    /// Passes each level button's LA graphic to ChameleonUtil.SA with the given duration.
    /// </summary>
    void AnimateLevelButtons(float duration) {
      foreach (var button in levelButtons.Values) {
        var graphic = button.LA;
        ChameleonUtil.SA(graphic, duration);
      }
    }

    /// <summary>
    /// Without animation, the end alphas are set at once (OA 1, XA 1 when zooming in and 0 when
    /// out) and onSwitch is handed to GVN.I. With animation, TransitionRoutine runs under the
    /// zoomAnimation tag.
    /// </summary>
    void Transition(bool zoomIn, bool animated, System.Action onSwitch) {
      TaskManager.GA(zoomAnimation);
      if (!animated) {
        OA.alpha = 1;
        XA.alpha = zoomIn ? 1 : 0;
        GVN.I(onSwitch);
      } else {
        var duration = UYA.GA.Z.Duration;
        MXF.Z(this, TransitionRoutine(zoomIn, duration, onSwitch), zoomAnimation);
      }
    }

    /// <summary>
    /// Runs two halves of duration/2 each, after giving TaskObject.Current.XA a callback that
    /// applies the end state. In the first half OA fades out and XA moves toward its end value;
    /// province and mask colors move toward clear when zooming in and away from clear when zooming
    /// out. For example, zooming out at t = 0.25 gives XA 0.75, OA 0.75 and colors 75% of the way
    /// to clear. onSwitch runs at the midpoint, then OA returns with t.
    /// </summary>
    System.Collections.IEnumerator TransitionRoutine(
      bool zoomIn,
      float duration,
      System.Action onSwitch) {
      TaskObject.Current.XA(() => {
        XA.alpha = zoomIn ? 1 : 0;
        OA.alpha = 1;
        ApplyProvinceColors(QA, NA);
        GVN.I(onSwitch);
      });
      yield return TaskObject.LA(duration / 2f, t => {
        XA.alpha = zoomIn ? t : 1 - t;
        OA.alpha = 1 - t;
        var fade = zoomIn ? t : 1 - t;
        ApplyProvinceColors(Color.Lerp(QA, Color.clear, fade), Color.Lerp(NA, Color.clear, fade));
      });
      GVN.I(onSwitch);
      yield return TaskObject.LA(duration / 2f, t => { OA.alpha = t; });
    }

    /// <summary>
    /// Provinces whose progress.JA reports true stay clear whatever color is passed. maskRenderer
    /// must already have been fetched by ApplyMaskTexture.
    /// </summary>
    void ApplyProvinceColors(Color provinceColor, Color maskColor) {
      var progress = owner.NNF.BA;
      foreach (var view in provinceViews.Values)
        view.color = progress.JA(view.ProvinceId) ? Color.clear : provinceColor;
      maskRenderer.XA(maskTexture, maskColor);
    }

    /// <summary>
    /// On resume only, RestoreMaskTexture waits three frames, then recreates the texture if its
    /// handle changed and redraws the mask.
    /// </summary>
    [UsedImplicitly]
    void OnApplicationPause(bool paused) {
      if (paused)
        return;
      StartCoroutine(RestoreMaskTexture());
    }

    System.Collections.IEnumerator RestoreMaskTexture() {
      yield return null;
      yield return null;
      yield return null;
      EnsureMaskTexture();
      RenderProvinceMask();
    }

    /// <summary>
    /// selectedView follows the lookup result, so a province missing from mapData.FA leaves no view
    /// selected.
    /// </summary>
    bool SelectProvince(XCF view) {
      var found = mapData.FA.TryGetValue(view.ProvinceId, out selectedProvince);
      selectedView = found ? view : null;
      return found;
    }

    void ClearSelection() {
      selectedView = null;
      selectedProvince = null;
    }

    /// <summary>
    /// Returns buttons to the JA pool and dots to the EA pool, but only while a province view is
    /// selected.
    /// </summary>
    void ReleaseProvinceContent() {
      if (selectedView == null)
        return;
      foreach (var button in levelButtons.Values) {
        PoolManager.IA(button, JA);
      }
      levelButtons.Clear();
      foreach (var dot in dotImages)
        PoolManager.IA(dot, EA);
      dotImages.Clear();
    }

    public void WI(LevelId levelId) {
      owner.GDI(levelId);
    }

    public void TI(string id) {
      owner.AYF(id);
    }

    /// <summary>
    /// Ignored during the zoom fade and when the tapped province is already open. A province
    /// without data in mapData.FA falls back to the animated world view.
    /// </summary>
    public void UI(XCF view) {
      if (TaskManager.WA(zoomAnimation))
        return;
      if (selectedView != null) {
        if (selectedView.ProvinceId == view.ProvinceId)
          return;
        ReleaseProvinceContent();
      }
      if (!SelectProvince(view))
        FI(true);
      else
        ShowProvince(true);
    }

    /// <summary>
    /// Ids without a view are ignored.
    /// </summary>
    public void UI(string provinceId) {
      XCF view;
      if (provinceViews.TryGetValue(provinceId, out view))
        UI(view);
    }

    /// <summary>
    /// Requires selectedProvince to be set. The number text uses the 1-based index, so the first
    /// province shows 1, and the camera frames its bounds with factor 0.88.
    /// </summary>
    void ShowProvince(bool animate = false) {
      ShowingWorld = false;
      owner.IGF();
      mapCamera.IF();
      I.VF(EQF.RA(JQF.PI(selectedProvince.Id)));
      Z.VF("map.province.number", mapData.IA.Provinces.GetIndex(selectedProvince.Id) + 1);
      LA.color = selectedProvince.TitleOutlineColor;
      I.gameObject.SetActive(true);
      Z.gameObject.SetActive(true);
      KA.gameObject.SetActive(true);
      var animated = animate && !owner.CDI;
      var bounds = selectedProvince.GetBounds(mapData.I);
      mapCamera.BA(bounds, true, .88f, animated);
      Transition(true, animated, () => {
        ApplyMaskTexture(false);
        foreach (var view in provinceViews.Values) {
          view.enabled = false;
          view.KA.gameObject.SetActive(false);
        }
        // If the selection was cleared by the time this runs, only the hiding above takes effect.
        if (selectedProvince == null)
          return;
        // ZA shows only for the first province and VA only for the second.
        ZA.gameObject.SetActive(mapData.IA.Provinces.GetIndex(selectedProvince.Id) == 0);
        VA.gameObject.SetActive(mapData.IA.Provinces.GetIndex(selectedProvince.Id) == 1);
        IA.gameObject.SetActive(false);
        WA.gameObject.SetActive(false);
        ReleaseProvinceContent();
        var center = (Vector2) bounds.center;
        var dots = selectedProvince.DotPositions;
        // Every fourth dot (i = 0, 4, 8, …) is skipped, and dot i maps to level (i >> 2) + 1. So
        // dots 1–3 check level 1 and dots 5–7 level 2, switching to sprite HA when progress.IA
        // reports true.
        for (int count = dots.Count, i = 0; i < count; i++) {
          if (i % 4 == 0)
            continue;
          var dot = PoolManager.FA(EA);
          var dotTransform = dot.rectTransform;
          dotTransform.SetParent(selectedView.rectTransform, false);
          dotTransform.localPosition = center + dots[i];
          dotTransform.localScale = Vector3.one * .5f;
          dot.sprite = RA;
          dot.SetNativeSize();
          if (owner.NNF.BA.IA(new LevelId(selectedProvince.Id, (i >> 2) + 1)))
            dot.sprite = HA;
          dotImages.Add(dot);
        }
        var levels = selectedProvince.LevelPositions;
        // One button per LevelPositions entry, with level indices starting at 0, placed relative
        // to the bounds center.
        for (int levelCount = levels.Count, index = 0; index < levelCount; index++) {
          var levelId = new LevelId(selectedProvince.Id, index);
          AddLevelButton(levelId, levels[index], center, owner.NNF.BA.IA(levelId));
        }
        // Level buttons animate over 15% of the full transition duration.
        if (animated)
          AnimateLevelButtons(UYA.GA.Z.Duration * .15f);
      });
    }

    /// <summary>
    /// Takes a button from the JA pool, places it at center + offset inside the open province and
    /// keys it by level index for LI. When the map entry's KA is set, the button gets progress from
    /// EA; otherwise it gets a flag from owner.YDI or owner.SDI.
    /// </summary>
    void AddLevelButton(
      LevelId levelId,
      Vector2 offset,
      Vector2 center,
      bool completed) {
      var button = PoolManager.FA(JA);
      button.transform.SetParent(selectedView.rectTransform, false);
      var rect = button.GetComponent<RectTransform>();
      rect.SetParent(selectedView.rectTransform, false);
      rect.localScale = Vector3.one;
      rect.localPosition = center + offset;
      var isCurrent = LevelId.EqualsImpl(levelId, owner.NNF.BA.CurrentLevelId);
      if (owner.PNF.Map.IA(levelId).KA) {
        var levelProgress = owner.NNF.BA.EA(levelId);
        button.NA(this, levelId, completed, levelProgress, isCurrent);
      } else
        button.DA(this, levelId, completed, isCurrent, owner.YDI(levelId) || owner.SDI(levelId));
      levelButtons.Add(levelId.Index, button);
    }

    /// <summary>
    /// Only levels of the open province are present.
    /// </summary>
    public RectTransform LI(int index) {
      return levelButtons[index].GetComponent<RectTransform>();
    }

    /// <summary>
    /// Zeroing the stored handle makes the next EnsureMaskTexture call build a new texture. The
    /// render target is released before the texture is destroyed.
    /// </summary>
    public void QI() {
      maskRenderer.XA(null, Color.clear);
      maskTexturePointer = System.IntPtr.Zero;
      Graphics.SetRenderTarget(null);
      Destroy(maskTexture);
    }

    /// <summary>
    /// Serializable map from province id to view, created with a CWA instance.
    /// </summary>
    [System.Serializable]
    public class ProvinceIdToView : RXF<string, XCF> {
      public ProvinceIdToView() : base(new CWA()) {
      }
    }

    [System.Serializable]
    public class LevelIndexToButton : RXF<int, ECF> {
      public LevelIndexToButton() : base(new RWA()) {
      }
    }

    [System.Serializable]
    public class TitanIdToButton : RXF<string, RectTransform> {
      public TitanIdToButton() : base(new CWA()) {
      }
    }
  }
}
