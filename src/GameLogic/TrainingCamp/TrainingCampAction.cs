/*
 * What the training camp is doing: idle, researching or training.
 */
namespace GameLogic.TrainingCamp {
  public enum TrainingCampAction {
    Idle = 0,
    Researching = 1,
    Training = 2
  }
}
