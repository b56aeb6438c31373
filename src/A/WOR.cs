/*
 * Contract exposing an int through Z and an int array through NR.
 */
namespace A {
    public interface WOR {
        int Z { get; }
        int[] NR();
    }
}
