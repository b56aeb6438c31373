/*
 * Direction of a crafting amount change: Decrement is 0, Increment is 1.
 */
namespace GameLogic.Forge {
  public enum CraftingAmountChange {
    Decrement = 0,
    Increment = 1
  }
}
