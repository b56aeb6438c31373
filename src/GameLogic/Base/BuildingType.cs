namespace GameLogic.Base {
  /// <summary>
  /// Type tag of a saved building; Basic covers every building without its own behaviour.
  /// </summary>
  public enum BuildingType {
    Basic = 0,
    Barracks = 1,
    Forge = 2,
    TrainingCamp = 3,
    Watchtower = 4
  }
}
