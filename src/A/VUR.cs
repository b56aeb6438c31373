/*
 * Contract whose single call, RR, returns an AUR.
 */
namespace A {
    public interface VUR {
        AUR RR();
    }
}
