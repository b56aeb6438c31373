/*
 * Roster and team state: maps from owned ids to OwnedHero and VMF entries, a set of favourite hero
 * ids, the QMF team list, and the defense team's id and power. WA, QA and GA return
 * OperationResult codes, while the integer methods take a team, a NamedDefinitions, or a
 * HeroConfig with string ids.
 */
using System.Collections.Generic;
using GameLogic;

namespace A {
  public interface LMF {
    Dictionary<string, OwnedHero> OwnedIdToHeroDefinitions {
      get;
    }

    Dictionary<string, VMF> OwnedIdToTroopDefinitions {
      get;
    }

    /// <summary>
    /// This is a HashSet, so each hero id appears at most once however often it is added.
    /// </summary>
    HashSet<string> FavoriteHeroes {
      get;
    }

    List<QMF> Teams {
      get;
    }

    int DefenseTeamId {
      get;
    }

    int DefenseTeamPower {
      get;
    }

    OperationResult WA(string p0, ICollection<string> p1);

    OperationResult QA(string p0);

    OperationResult GA(List<QMF> p0, int p1);

    bool TA {
      get;
    }

    HeroDefinition YA(string p0);

    TroopState SA(string p0);

    bool HA(string p0);

    int OA(HeroConfig p0, IEnumerable<string> p1);

    int XA(QMF p0);

    /// <summary>
    /// LA is overloaded for QMF and NamedDefinitions; the argument's type selects the version.
    /// </summary>
    int LA(QMF p0);

    int LA(NamedDefinitions p0);

    NamedDefinitions DA(int p0);

    int UA(HeroConfig p0, IEnumerable<string> p1);
  }
}
