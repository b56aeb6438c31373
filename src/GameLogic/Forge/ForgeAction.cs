namespace GameLogic.Forge {
  /// <summary>
  /// What a forge is doing; Idle is 0 and the default.
  /// </summary>
  public enum ForgeAction {
    Idle = 0,
    Researching = 1,
    Crafting = 2
  }
}
