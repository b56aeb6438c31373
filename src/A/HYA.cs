/*
 * Fills a troop information dialog from a TroopState: name, portrait, rarity stars, element icon,
 * frame color, level, and up to four stats for the troop's level, each with a tooltip. The static
 * troop data comes from the lookup tables, keyed by the state's id. GMA shows the info button
 * according to the frame's OF and sets its handler to the frame's WA.
 */
using System.Collections.Generic;
using GameLogic.Characters;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A {
  public sealed class HYA : ORA {
    [SerializeField, UsedImplicitlyAttribute]
    private LHA _frame;

    public override string TrackingId {
      get {
        return "TroopInformation";
      }
    }

    public override LHA Frame {
      get {
        return _frame;
      }
    }

    public void MFF(TroopState a, bool b) {
      KHJ();

      _troop = a;

      BattleConfiguration battle = _logicLookupTables.PA.Battle;
      TroopConfiguration troopDefinition = battle.Troops[a.Id];

      string id = troopDefinition.Id;
      _troopName.VF(EQF.RA(JQF.WJ(id)));

      _troopPortrait.sprite = _logicLookupTables.VA.UA[_troop.Id].I();

      _hireInfoDialog.SetActive(!b);

      Vector2 sizeDelta = _starsBackground.sprite.rect.size;
      // The star background width scales with rarity, e.g. a 30-wide sprite at rarity 4 gives 120.
      _starsBackground.GetComponent<RectTransform>().sizeDelta = Vector2.Scale(sizeDelta, new Vector2((float) troopDefinition.Rarity, 1f));

      _element.sprite = _logicLookupTables.VA.ZA(troopDefinition.Element, YVF.SpecialType.None);
      _frameImage.color = _logicLookupTables.VA.I[troopDefinition.Element].Z;

      _levelText.KI(_troop.Level.ToString("D"));

      TroopStatsSet troopStats = troopDefinition.KA(_troop.Level, _logicLookupTables.PA.TroopLevelUp, false);

      // _statCells needs at least four entries. A slot whose stat is None is hidden and gets no
      // new tooltip handler.
      for (int i = 0; i < 4; i++) {
        KeyValuePair<TroopStat, int> keyValuePair = troopStats.Z(i);
        JHA statCell = _statCells[i];

        bool flag = keyValuePair.Key != TroopStat.None;
        statCell.gameObject.SetActive(flag);

        if (flag) {
          bool isSpecialFormat = TroopConfiguration.AA(keyValuePair.Key);
          // TroopConfiguration.AA decides which of the two JQF formatters turns this stat's value
          // into text.
          string h = isSpecialFormat ? JQF.OI(keyValuePair.Value) : JQF.XI(keyValuePair.Value);

          statCell.NFF(keyValuePair.Key, h);

          RectTransform cellTransform = statCell.GetComponent<RectTransform>();
          // The lowercased stat name builds the tooltip keys, e.g. a stat named X gives
          // stats.title.x and stats.description.x.
          string statKey = keyValuePair.Key.ToString().ToLower();

          // cellTransform and statKey are declared inside the loop, so each tooltip closure keeps
          // its own cell and key.
          statCell.GetComponent<XHA>().LF = () => _tooltipModal.QHF(EQF.RA("stats.title." + statKey), EQF.RA("stats.description." + statKey), cellTransform, 0, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, null);
        }
      }
    }

    public override void GMA() {
      _infoButton.gameObject.SetActive(_frame.OF);
      _infoButton.LF = _frame.WA;
    }

    [SXF]
    private OWA _logicLookupTables;

    [SerializeField, UsedImplicitlyAttribute]
    private AYA _troopName;

    [UsedImplicitlyAttribute, SerializeField]
    private Image _troopPortrait;

    [SerializeField, UsedImplicitlyAttribute]
    private Image _starsBackground;

    [UsedImplicitlyAttribute, SerializeField]
    private Image _frameImage;

    [UsedImplicitlyAttribute, SerializeField]
    private Image _element;

    [SerializeField, UsedImplicitlyAttribute]
    private AYA _levelText;

    [UsedImplicitlyAttribute, SerializeField]
    private List<JHA> _statCells;

    [UsedImplicitlyAttribute, SerializeField]
    private XHA _infoButton;

    [UsedImplicitlyAttribute, SerializeField]
    private GameObject _hireInfoDialog;

    [SXF]
    private UXA _tooltipModal;

    [SXF]
    private ALA _playerState;

    private TroopState _troop;
  }
}
