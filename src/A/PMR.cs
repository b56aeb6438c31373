/*
 * Contract raising Started and Finished events, exposing a bool NR, and taking a ZR request with a
 * QMR transport through AR.
 */
namespace A {
    public interface PMR {
        event RJA Started;
        event AJA Finished;
        bool NR { get; }
        void RR();
        void AR(ZR request, QMR transport);
    }
}
