/*
 * Extends HIA, and through it GIA, adding a YIA through EA.
 */
namespace A {
  public interface SIA: HIA {
    YIA EA {
      get;
    }
  }
}
