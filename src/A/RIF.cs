/*
 * Shows a health, attack and defense comparison between a from-state and a to-state of a hero,
 * each computed by HeroConfig.JA from a level and ascension level with the AMF table. Each stat
 * fills three AYA labels: the from value, the to value and the difference text from JQF.LI.
 */
namespace A {
  using GameLogic;
  using GameLogic.Characters;
  using JetBrains.Annotations;
  using UnityEngine;

  public sealed class RIF : MonoBehaviour {
    [UsedImplicitlyAttribute, SerializeField]
    private AYA I;
    [SerializeField, UsedImplicitlyAttribute]
    private AYA Z;
    [UsedImplicitlyAttribute, SerializeField]
    private AYA KA;
    [UsedImplicitlyAttribute, SerializeField]
    private AYA AA;
    [SerializeField, UsedImplicitlyAttribute]
    private AYA FA;
    [UsedImplicitlyAttribute, SerializeField]
    private AYA IA;
    [SerializeField, UsedImplicitlyAttribute]
    private AYA JA;
    [UsedImplicitlyAttribute, SerializeField]
    private AYA EA;
    [UsedImplicitlyAttribute, SerializeField]
    private AYA CA;

    /// <summary>
    /// With parseColor false, a difference shows only when the stat strictly rises; with parseColor
    /// true it always shows and is NUMBER_POSITIVE on a rise, HEALTH_REMAINING otherwise. The
    /// to-value is NUMBER_INCREASED only on a strict rise. E.g. hp 500 to 620 shows a difference of
    /// 120, while 500 to 500 hides it and leaves Z at NUMBER_NORMAL.
    /// </summary>
    public void RA(HeroConfig hero, AMF levelup, int levelFrom, int levelTo, int ascensionFrom, int ascensionTo, bool parseColor = false) {
      int hp1 = hero.JA(CharacterStat.Health, levelFrom, ascensionFrom, levelup);
      int hp2 = hero.JA(CharacterStat.Health, levelTo, ascensionTo, levelup);
      this.I.KI(hp1.ToString("D"));
      this.Z.KI(hp2.ToString("D"));
      this.KA.KI(JQF.LI(hp2 - hp1, false));
      if (parseColor) {
        this.KA.PF = hp2 > hp1 ? TextColor.NUMBER_POSITIVE : TextColor.HEALTH_REMAINING;
      } else {
        this.KA.gameObject.SetActive(hp2 > hp1);
      }

      this.Z.PF = hp2 > hp1 ? TextColor.NUMBER_INCREASED : TextColor.NUMBER_NORMAL;

      // Attack uses AA, FA and IA in the same roles as I, Z and KA for health.
      int attack1 = hero.JA(CharacterStat.Attack, levelFrom, ascensionFrom, levelup);
      int attack2 = hero.JA(CharacterStat.Attack, levelTo, ascensionTo, levelup);
      this.AA.KI(attack1.ToString("D"));
      this.FA.KI(attack2.ToString("D"));
      this.IA.KI(JQF.LI(attack2 - attack1, false));
      if (parseColor) {
        this.IA.PF = attack2 > attack1 ? TextColor.NUMBER_POSITIVE : TextColor.HEALTH_REMAINING;
      } else {
        this.IA.gameObject.SetActive(attack2 > attack1);
      }

      this.FA.PF = attack2 > attack1 ? TextColor.NUMBER_INCREASED : TextColor.NUMBER_NORMAL;

      // Defense uses JA, EA and CA in those same roles.
      int defense1 = hero.JA(CharacterStat.Defense, levelFrom, ascensionFrom, levelup);
      int defense2 = hero.JA(CharacterStat.Defense, levelTo, ascensionTo, levelup);
      this.JA.KI(defense1.ToString("D"));
      this.EA.KI(defense2.ToString("D"));
      this.CA.KI(JQF.LI(defense2 - defense1, false));
      if (parseColor) {
        this.CA.PF = defense2 > defense1 ? TextColor.NUMBER_POSITIVE : TextColor.HEALTH_REMAINING;
      } else {
        this.CA.gameObject.SetActive(defense2 > defense1);
      }
      this.EA.PF = defense2 > defense1 ? TextColor.NUMBER_INCREASED : TextColor.NUMBER_NORMAL;
    }
  }
}
