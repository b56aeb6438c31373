/*
 * Self-referential contract in which AC returns an HJA and ZE takes one as its argument.
 */
namespace A {
  public interface HJA {
    HJA AC();

    void ZE(HJA p0);
  }
}
