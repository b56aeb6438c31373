/*
 * Single-method contract whose BKF takes and returns nothing.
 */
using GameLogic.Base;

namespace A {
  public interface WAF {
    void BKF();
  }
}
