/*
 * Stages of a training item, from locked through research to finished training.
 */
namespace GameLogic.TrainingCamp {
  public enum TrainingItemState {
    Locked,
    ReadyToResearch,
    Researching,
    ResearchingElsewhere,
    ResearchDone,
    ReadyToTrain,
    Training,
    TrainingDone
  }
}
