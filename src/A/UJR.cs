/*
 * Contract exposing a UAR through RR and a bool through AR.
 */
namespace A {
    public interface UJR {
        UAR RR { get; }
        bool AR { get; }
    }
}
