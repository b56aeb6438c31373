/*
 * Direction of a training amount step, with down as 0 and up as 1.
 */
namespace GameLogic.TrainingCamp {
  public enum TrainingAmountChange {
    Decrement = 0,
    Increment = 1
  }
}
