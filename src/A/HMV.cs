namespace A
{
  /// <summary>
  /// Global settings of the racing V build that its built classes read: the factor on the camera's
  /// fitted distance (A.XMV), the two switches of the clipped sky light (IKV) and the debug log
  /// switch AN. The build's own values are in no file of the tree: the factor leaves the distance
  /// as fitted, and the sky light and the debug log stay off.
  /// </summary>
  public static class HMV
  {
    public static float OV = 1f;

    public static bool TV;

    public static bool WV;

    public static bool AN;
  }
}
