namespace A {
  /// <summary>
  /// Player statistics shown on the profile. StrongestTitanDefeated is null until a titan has
  /// been defeated.
  /// </summary>
  public interface ERI {
    int PvpWins {
      get;
    }

    int LongestPvpWinStreak {
      get;
    }

    int HighestTrophies {
      get;
    }

    int HighestCombo {
      get;
    }

    int TitansDefeated {
      get;
    }

    int FinalStrikesAgainstTitan {
      get;
    }

    int HighestTitanBattleDamage {
      get;
    }

    StrongestTitanBattle StrongestTitanDefeated {
      get;
    }
  }
}
