/*
 * Screen wrapper for the hero level-up results view. ECF stores the hero id, experience gained,
 * levels gained, special levels gained and portraits, and GMA later passes them with this screen
 * to IG.PA before showing IG; QMA hides it. OMA handles only the "collect" tutorial step.
 */
namespace A {
  using JetBrains.Annotations;
  using System.Collections.Generic;
  using UnityEngine;

  public sealed class OIF : XTA, ZWF {
    [SerializeField]
    private XIF IG;
    [SXF]
    private OWA dataService;
    [SXF]
    private ALA playerService;
    [SXF]
    private CTF tutorial;

    public override string LA {
      get {
        return "HeroLevelUpResults";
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

    public void ECF(string ownedHeroId, int expGain, int levelsGained, int specialLevelsGained, List<UnityEngine.Sprite> oheroportraits) {
      this.NHF(ref this.IG);
      heroId = ownedHeroId;
      this.expGain = expGain;
      this.levelsGained = levelsGained;
      this.specialLevelsGained = specialLevelsGained;
      heroPortraits = oheroportraits;
    }

    private string heroId;

    int expGain;
    int levelsGained;
    int specialLevelsGained;
    private List<UnityEngine.Sprite> heroPortraits;

    public override void GMA() {
      IG.PA(this, heroId, expGain, levelsGained, specialLevelsGained, heroPortraits);
      IG.gameObject.SetActive(true);
    }

    public override void QMA() {
      IG.gameObject.SetActive(false);
    }

    public void RJI() {
      WW.YWF(null);
    }

    /// <summary>
    /// Returns true only when IG.DA is set, after calling IG.NA; otherwise it reports false and
    /// does nothing.
    /// </summary>
    public override bool DMA() {
      if (IG.DA) {
        IG.NA();
        return true;
      }
      return false;
    }

    /// <summary>
    /// With no current step it calls WW.AWF; step ids other than "collect" do nothing.
    /// </summary>
    public void OMA() {
      if (tutorial.PFJ == null) {
        WW.AWF();
        return;
      }
      string text = tutorial.PFJ.Id;
      switch (text) {
        case "collect":
          if (IG.DA) {
            return;
          }
          // QA's own LF is cleared and its ZFF is handed to WW.BSF with the tutorial callback.
          IG.QA.LF = null;
          WW.BSF(this.IG.QA.ZFF, () => {
            OnCollectTutorialTapped();
          }, ArrowPosition.Right, null, TextAnchor.MiddleCenter, true, false);
          return;
      }
    }

    /// <summary>
    /// Calls KWF, then EIJ(false), then DYF, in that order.
    /// </summary>
    private void OnCollectTutorialTapped() {
      this.WW.KWF();
      this.tutorial.EIJ(false);
      this.WW.DYF();
    }
  }
}
