/*
 * Interface exposing Protocol, NegotiationResult and a settable JsonEncoder, plus methods that
 * build a Uri from an OHV type and adjust a ZV request for a given type.
 */
namespace A
{
    public interface YHV
    {
        PHV Protocol { get; }

        LHV NegotiationResult { get; }

        ZHV JsonEncoder { get; set; }

        void AN(CHV value);

        void CI();

        void TI();

        void WI();

        void JI(string value);

        System.Uri BY(OHV type);

        /// <summary>
        /// This overload also takes a PQV transport alongside the OHV type.
        /// </summary>
        System.Uri BY(OHV type, PQV transport);

        ZV VY(ZV request, OHV type);

        string NY(string value);
    }
}
