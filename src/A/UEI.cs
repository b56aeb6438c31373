/*
 * Quest line progress: active line id, next quest index, an end-story flag, and AA answering a
 * boolean for a QuestLineConfig.
 */
namespace A {
  public interface UEI {
    int ActiveQuestLineId {
      get;
    }

    int NextQuestIndex {
      get;
    }

    bool EndStoryShown {
      get;
    }

    bool AA(QuestLineConfig p0);
  }
}
