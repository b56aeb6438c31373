/*
 * Tutorial state: the current step string and TutorialType, plus boolean checks by TutorialType,
 * SimpleTutorialType, GameLogicModifier or string. IA is overloaded, and the argument type picks
 * the version.
 */
using GameLogic.Tutorials;

namespace A {
  public interface KHI {
    string CurrentTutorialStep {
      get;
    }

    TutorialType CurrentTutorialType {
      get;
    }

    bool FA(TutorialType p0);

    bool IA(TutorialType p0);

    bool IA(SimpleTutorialType p0);

    bool JA(GameLogicModifier p0);

    string EA {
      get;
    }

    bool CA(string p0);
  }
}
