/*
 * Extends GIA and also exposes a separate GIA through IA, alongside an integer JA.
 */
namespace A {
  public interface HIA: GIA {
    GIA IA {
      get;
    }

    int JA {
      get;
    }
  }
}
