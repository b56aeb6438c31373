/*
 * AKF takes a string and a callback that receives a string.
 */
namespace A {
  public interface UQA {
    void AKF(string p0, System.Action<string> p1);
  }
}
