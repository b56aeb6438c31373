/*
 * Hero level-up screen: ECF stores the owned hero id, GMA hands the screen to IG.DA and shows it,
 * and YMA refreshes IG on resume when flagged. PXI feeds selected heroes to the target: it runs
 * the AF.WA check, and on Ok builds a commit callback that asks for confirmation first if any
 * selected hero is valuable; on NotEnoughFood it shows the food cost with a retry. OMA drives the
 * target and confirm tutorial steps.
 */
namespace A {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using GameLogic;
  using GameLogic.Battle;
  using GameLogic.Characters;
  using JetBrains.Annotations;
  using UnityEngine;

  public sealed class TIF : XTA, ZWF {
    [SerializeField]
    private NIF IG;
    [SXF]
    private OWA dataService;
    [SXF]
    private ALA playerService;
    [SXF]
    private CTF tutorial;

    public override string LA {
      get {
        return "HeroLevelUp";
      }
    }

    public override GameObject XMA {
      get {
        return IG.gameObject;
      }
    }

    public override bool LMA {
      get {
        return true;
      }
    }

    public WNF get_NNF() {
      return this.playerService.RXF;
    }

    public OWA get_MPA() {
      return this.dataService;
    }

    public void ECF(string ownedHeroId) {
      this.NHF(ref this.IG);
      OwnedHeroId = ownedHeroId;
    }

    private string ownedHeroId;

    public string OwnedHeroId {
      get {
        return ownedHeroId;
      }
      private set {
        ownedHeroId = value;
      }
    }

    /// <summary>
    /// GMA clears this; while it is set, the next YMA clears it and calls IG.ZA after IG.VA.
    /// </summary>
    private bool refreshViewOnResume;

    public bool RefreshViewOnResume {
      get {
        return this.refreshViewOnResume;
      }
      set {
        this.refreshViewOnResume = value;
      }
    }

    public override void GMA() {
      this.IG.DA(this);
      RefreshViewOnResume = false;
      IG.gameObject.SetActive(true);
    }

    public override void YMA() {
      this.IG.VA();
      if (RefreshViewOnResume) {
        RefreshViewOnResume = false;
        this.IG.ZA();
      }
    }

    public override void QMA() {
      IG.gameObject.SetActive(false);
    }

    public void DXI() {
      this.WW.NSF(new EQF("heroroster.maxselection", 10), 0, false);
    }

    public void NXI() {
      this.WW.NSF(new EQF("levelup.maxlevel"), 0, false);
    }

    /// <summary>
    /// The copy keeps the set used by the retry and the commit closure apart from later changes to
    /// the caller's set; ofunc reruns the same feed with it.
    /// </summary>
    public void PXI(HashSet<string> data) {
      var heroIds = new HashSet<string>(data);
      System.Action ofunc = () => PXI(heroIds);
      // Only Ok and NotEnoughFood are handled; any other result leaves the screen unchanged.
      var operationResult = this.get_NNF().AF.WA(OwnedHeroId, heroIds);
      var ownedHero = this.get_NNF().AF.YA(OwnedHeroId);
      var staticHero = this.dataService.PA.Battle.Heroes[ownedHero.Id];
      var infolevelup = this.dataService.PA.CharacterLevelUp.KA(staticHero.Rarity, ownedHero.AscensionLevel);
      switch (operationResult) {
        case OperationResult.Ok:
          int expGain = this.get_NNF().AF.OA(staticHero, heroIds);
          int leftoverExp;
          int exceedingExp;
          int levels = BXI(ownedHero, infolevelup, expGain, out leftoverExp, out exceedingExp);
          var heroPortraits = (from ownedHeroId in heroIds select this.dataService.VA.NA(this.get_NNF().AF.YA(ownedHeroId).Id)).ToList();
          // Snapshot taken before oNewLevel runs; the closure subtracts it from
          // ownedHero.SpecialLevel as read at run time.
          int levelSpecial = ownedHero.SpecialLevel;

          // Commits through CLF, calls WW.OGF, refreshes IG, calls WW.YWF(null) if the level
          // reached the table cap, then passes the results to WW.GGF.
          System.Action oNewLevel = () => {
            this.playerService.CLF(OwnedHeroId, heroIds);
            this.WW.OGF();
            this.IG.ZA();
            if (ownedHero.Level >= infolevelup.MaxLevel) {
              WW.YWF(null);
            }
            this.WW.GGF(OwnedHeroId, expGain, levels, ownedHero.SpecialLevel - levelSpecial, heroPortraits);
          };
          // Any valuable hero in the selection asks for confirmation before feeding. Otherwise the
          // feed goes straight through GVN.I.
          var messedUpHeroes = GetValuableHeroIds(heroIds);
          if (messedUpHeroes.Count > 0) {
            var mainHeroName = new EQF(JQF.JJ(messedUpHeroes.First()));
            // One valuable hero gives warning_hero with its name; more give warning_heroes with
            // the strongest name and the count of others, e.g. 3 heroes give that name and 2.
            var text = messedUpHeroes.Count == 1
              ? new EQF("herolevelup.warning_hero", mainHeroName)
              : EQF.JA("herolevelup.warning_heroes", new object[] { mainHeroName, (messedUpHeroes.Count - 1) });
            ShowSacrificeConfirmation(text, oNewLevel);
          } else {
            GVN.I(oNewLevel);
          }

          break;
        case OperationResult.NotEnoughFood:
          // infolevelup.Z at the current level times the selection size, e.g. 25 with 4 heroes
          // gives 200 food.
          var cost = new MDF(infolevelup.Z(ownedHero.Level) * heroIds.Count, ResourceType.Food);
          WW.YTF(cost, ResourceType.Food, ofunc);
          break;
      }
    }

    /// <summary>
    /// common.no has no callback; the red common.yes button hands the commit action to WW.YWF.
    /// </summary>
    private void ShowSacrificeConfirmation(EQF text, System.Action yes) {
      this.WW.WWF("ConfirmHeroSacrifice", EQF.RA("herolevelup.title"), text, DialogType.Normal, new[] {
        new EHA("common.no"),
        new EHA("common.yes", () =>
            this.WW.YWF(yes),
            ZHA.ButtonStyle.Red, false)
      });
    }

    /// <summary>
    /// A hero counts when AA() &gt;= 3 or AscensionLevel &gt; 1, with trainers skipped by default.
    /// The list is sorted strongest first, then repeated static Ids are dropped keeping the first,
    /// so static Ids are returned, not owned ids.
    /// </summary>
    private List<string> GetValuableHeroIds(IEnumerable<string> data, bool exceptTrainers = true) {
      List<HeroDefinition> list = new List<HeroDefinition>();
      foreach (var str in data) {
        HeroDefinition item = get_NNF().AF.YA(str);
        HeroConfig hero = this.dataService.PA.Battle.Heroes[item.Id];
        if (!exceptTrainers || !hero.IsTrainer) {
          if (hero.AA() >= 3 || item.AscensionLevel > 1) {
            list.Add(item);
          }
        }
      }
      list.Sort(CompareByPower);
      List<string> list2 = new List<string>();
      foreach (HeroDefinition ownedHero in list) {
        if (!list2.Contains(ownedHero.Id)) {
          list2.Add(ownedHero.Id);
        }
      }
      return list2;
    }

    private int GetHeroPower(HeroDefinition herodata) {
      return this.dataService.PA.Battle.CA(herodata);
    }

    /// <summary>
    /// Adds current Xp and spends it level by level. E.g. Xp 20, gain 100, needs 50, 60, 80: 120 to
    /// 70 (level), to 10 (level), to -70 (none), giving 2 levels, leftover 10, exceeding 100. At
    /// the cap, exceeding becomes the gain minus what remains and leftover becomes 0; a remainder
    /// of exactly 0 still counts the level.
    /// </summary>
    public int BXI(HeroDefinition ownedHero, IMF levelTable, int expGain, out int leftoverExp, out int exceedingExp) {
      leftoverExp = expGain;
      exceedingExp = expGain;
      expGain += ownedHero.Xp;
      int levels = 0;
      while (expGain > 0) {
        if ((ownedHero.Level + levels) >= levelTable.MaxLevel) {
          exceedingExp = exceedingExp - expGain;
          leftoverExp = 0;
          break;
        }

        int expNeeded = levelTable.I(ownedHero.Level + levels);
        expGain -= expNeeded;
        if (expGain >= 0) {
          leftoverExp = expGain;
          levels++;
        }
      }
      return levels;
    }

    public void RJI() {
      WW.YWF(null);
    }

    /// <summary>
    /// Compares b to a, so higher power sorts first.
    /// </summary>
    private int CompareByPower(HeroDefinition a, HeroDefinition b) {
      return GetHeroPower(b).CompareTo(this.GetHeroPower(a));
    }

    public void MXI(string ownedHeroId) {
      var ownedHero = this.get_NNF().AF.YA(ownedHeroId);
      this.WW.LWF(ownedHero, true, ownedHeroId, new EHA("button.ok"));
    }

    /// <summary>
    /// With no current step it calls WW.AWF; unknown step ids return without action.
    /// </summary>
    public void OMA() {
      if (this.tutorial.PFJ == null) {
        this.WW.AWF();
        return;
      }

      string stepId = this.tutorial.PFJ.Id;

      System.Action action;
      switch (stepId) {
        case "choose_target_1":
          // Only this first step calls IG.AF, defers the pointer through MXF.I and carries step
          // text from JQF.PJ; the next two point at entries 1 and 2 at once with no text.
          IG.AF();
          AGA nGA0 = this.IG.PA(0);
          nGA0.TJF = false;
          action = () => {
            this.WW.BSF(nGA0.GetComponent<RectTransform>(), () => {
              OnTutorialTargetTapped();
            }, ArrowPosition.Right, EQF.RA(JQF.PJ(stepId)), TextAnchor.UpperCenter, true, true);
          };

          MXF.I(this, action);
          break;
        case "choose_target_2": {
            var t = this.IG.PA(1);
            t.TJF = false;
            WW.BSF(t.GetComponent<RectTransform>(), () => {
              OnTutorialTargetTapped();
            }, ArrowPosition.Right, null, TextAnchor.MiddleCenter, true, true);
            break;
          }

        case "choose_target_3": {
            var t = this.IG.PA(2);
            t.TJF = false;
            WW.BSF(t.GetComponent<RectTransform>(), () => {
              OnTutorialTargetTapped();
            }, ArrowPosition.Right, null, TextAnchor.MiddleCenter, true, true);
            break;
          }

        case "confirm_selection":
          WW.BSF(IG.QA, () => {
            OnTutorialConfirmTapped();
          }, ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, true);
          break;
        default:
          return;
      }
    }

    /// <summary>
    /// Target taps pass false to EIJ, while the confirm tap passes true.
    /// </summary>
    private void OnTutorialTargetTapped() {
      WW.KWF();
      tutorial.EIJ(false);
    }

    private void OnTutorialConfirmTapped() {
      WW.KWF();
      tutorial.EIJ(true);
    }
  }
}
