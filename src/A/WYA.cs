/*
 * Sorts owned troops for display and lets the player choose the sort order from a popup. BJF wires
 * button KH to open the menu. Picking an option stores the order in the static JRF.KF, raises FH
 * so listeners can re-sort, and closes the popup. XRF is the comparison: entries without troop
 * data go last, then troops are ordered by team, then by rarity or element first depending on the
 * chosen order, then by level and id.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using System.Collections.Generic;

namespace A {
  public sealed class WYA : Service {
    [UsedImplicitly, SerializeField]
    private ZHA KH;

    [SXF]
    private UXA _popupController;

    [SXF]
    private ALA _playerState;

    [SXF]
    private OWA _logicLookupTables;

    public event Action FH;

    /// <summary>
    /// Backed by the static JRF.KF, so every instance shares the chosen order.
    /// </summary>
    private static TroopSortingType SortingType {
      get {
        return JRF.KF;
      }
      set {
        JRF.KF = value;
      }
    }

    public void BJF() {
      KHJ();
      KH.LF = ShowSortMenu;
    }

    private void ShowSortMenu() {
      _popupController.QHF(EQF.RA("common.sortby"), KH.ZFF, GGA.VerticalPosition.Bottom, CreateSortOption(TroopSortingType.ByRarity), CreateSortOption(TroopSortingType.ByElement));
    }

    private EHA CreateSortOption(TroopSortingType a) {
      EQF label = new EQF("troops.sort." + a.ToString().ToLower());
      Action onSelected = delegate {
        SortingType = a;
        GVN.I(FH);
        _popupController.DSF();
        _popupController.XGF();
      };

      // The option that matches the current order is drawn filled.
      ZHA.ButtonStyle style = SortingType == a ?
                                                     ZHA.ButtonStyle.Filled : ZHA.ButtonStyle.Standard;

      return new EHA(label, onSelected, style, false);
    }

    public int XRF(VMF a, VMF b) {
      bool flag = a.TroopDefinition == null;
      bool flag2 = b.TroopDefinition == null;

      // Entries with a null definition compare equal to each other and sort after any troop that
      // has data.
      if (flag && flag2) {
        return 0;
      }

      if (flag) {
        return 1;
      }

      if (flag2) {
        return -1;
      }

      switch (SortingType) {
      case TroopSortingType.ByRarity:
        return CompareByRarity(a, b);

      case TroopSortingType.ByElement:
        return CompareByElement(a, b);

      // Any other value falls back to the rarity order.
      default:
        return CompareByRarity(a, b);
      }
    }

    private int CompareByRarity(VMF a, VMF b) {
      int num = CompareTeam(a, b);

      if (num != 0) {
        return num;
      }

      int num2 = CompareRarity(a, b);
      if (num2 != 0) {
        return num2;
      }

      int num3 = CompareElement(a, b);

      if (num3 != 0) {
        return num3;
      }
      int num4 = this.CompareLevel(a, b);

      if (num4 != 0) {
        return num4;
      }

      return CompareId(a, b);
    }

    private int CompareByElement(VMF a, VMF b) {
      int num = CompareTeam(a, b);

      if (num != 0) {
        return num;
      }

      int num2 = CompareElement(a, b);
      if (num2 != 0) {
        return num2;
      }

      int num3 = CompareRarity(a, b);

      if (num3 != 0) {
        return num3;
      }
      int num4 = this.CompareLevel(a, b);

      if (num4 != 0) {
        return num4;
      }

      return this.CompareId(a, b);
    }

    private int CompareTeam(VMF a, VMF b) {
      List<QMF> list = _playerState.RXF.AF.Teams;
      // int.MaxValue marks a troop in no team, so team members sort first and earlier teams come
      // before later ones. E.g. a in team 0 and b in none gives 0 against MaxValue, which returns
      // -1.
      int num = 2147483647;
      int num2 = 2147483647;

      for (int index = 0; index < list.Count; index++) {
        if (num == 2147483647 && list[index].TeamMembers.Exists(k => k.OwnedTroopId == a.Key)) {
          num = index;
        }

        if (num2 == 2147483647 && list[index].TeamMembers.Exists(k => k.OwnedTroopId == b.Key)) {
          num2 = index;
        }
      }

      return num.CompareTo(num2);
    }

    private int CompareRarity(VMF a, VMF b) {
      int rarityA = GetRarity(a.TroopDefinition);
      // Compares b to a, so higher rarity comes first; CompareElement and CompareLevel use the
      // same reversed order.
      return GetRarity(b.TroopDefinition).CompareTo(rarityA);
    }

    private int CompareId(VMF a, VMF b) {
      // Ties left after all other keys are decided by ZHI.I on the ids.
      return ZHI.I(a.TroopDefinition.Id, b.TroopDefinition.Id);
    }

    private int CompareLevel(VMF a, VMF b) {
      return b.TroopDefinition.Level.CompareTo(a.TroopDefinition.Level);
    }

    private int CompareElement(VMF a, VMF b) {
      int elementA = GetElement(a.TroopDefinition);
      return GetElement(b.TroopDefinition).CompareTo(elementA);
    }

    private int GetRarity(TroopState a) {
      TroopConfiguration troopDefinition = _logicLookupTables.PA.Battle.Troops[a.Id];
      return troopDefinition.Rarity;
    }

    private int GetElement(TroopState a) {
      TroopConfiguration troopDefinition = _logicLookupTables.PA.Battle.Troops[a.Id];
      return (int) troopDefinition.Element;
    }
  }
}
