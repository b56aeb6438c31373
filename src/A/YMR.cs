/*
 * Contract with a settable UMR, a bool check on an SMR message, a bool check on a 64-bit id, and
 * calls taking nothing, RDR options or an HMR connection.
 */
using System;
namespace A {
    public interface YMR {
        UMR DR { get; set; }
        bool IR(SMR message);
        bool QR(UInt64 id);
        void ER();
        void TR(RDR options);
        void PR(HMR connection);
    }
}
