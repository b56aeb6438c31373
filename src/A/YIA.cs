/*
 * Exposes an int Z and an int array returned by KA.
 */
namespace A {
  public interface YIA {
    int Z {
      get;
    }

    int[] KA();
  }
}
