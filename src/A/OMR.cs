/*
 * Contract exposing a GMR protocol, a TMR negotiation result and a settable ZMR JSON encoder, with
 * calls that take an HMR connection, build a Uri for a QMR transport with or without GDR options,
 * pass a ZR request through for a transport, and map one string to another.
 */
using System;
namespace A {
    public interface OMR {
        GMR Protocol { get; }
        TMR NegotiationResult { get; }
        ZMR JsonEncoder { get; set; }
        void CA(HMR connection);
        void LC();
        void NJ();
        void RJ();
        void AJ(string message);
        Uri VJ(QMR transport);
        Uri VJ(QMR transport, GDR options);
        ZR WJ(ZR request, QMR transport);
        string CJ(string value);
    }
}
