/*
 * Contract that receives an ONR context through PR and GNR, IF and QF values through further
 * calls, reads and writes Streams, and produces byte arrays through SR and CA; ZR exposes a bool
 * flag.
 */
using System.IO;
namespace A {
    public interface KNR {
        void PR(ONR context);
        void BR();
        void XR(GNR value);
        void YR(IF value);
        bool ZR { get; }

        byte[] SR();
        void HR();
        void KR(Stream stream);
        void LR(QF value);
        void NA();
        void RA(GNR value);
        void AA(IF value);
        void VA(Stream stream);
        void WA(Stream stream);
        byte[] CA();
    }
}
