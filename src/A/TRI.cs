namespace A {
  /// <summary>
  /// This has the same shape as KFI, with TrainingCampRecipe in place of NAI.
  /// </summary>
  public interface TRI {
    bool KA(string p0);

    TrainingCampRecipe AA(string p0);

    TrainingCampRecipe FA(string p0);

    bool IA(string p0);
  }
}
