using GameLogic.Items;

namespace A {
  /// <summary>
  /// This has the same shape as TRI, but returns NAI where TRI returns TrainingCampRecipe.
  /// </summary>
  public interface KFI {
    bool KA(string p0);

    NAI AA(string p0);

    NAI FA(string p0);

    bool IA(string p0);
  }
}
