/*
 * An internal progress event that carries the tutorial type whose flow completed. It reports
 * TutorialFlowCompleted.
 */
using GameLogic;
using GameLogic.Tutorials;

namespace A {
  [PUF]
  internal sealed class TutorialFlowCompletedEvent : GNF {
    public readonly TutorialType Tutorial;

    public TutorialFlowCompletedEvent(TutorialType a) {
      Tutorial = a;
    }

    public override GameLogic.GameProgressEventType VA => GameLogic.GameProgressEventType.TutorialFlowCompleted;
  }
}
