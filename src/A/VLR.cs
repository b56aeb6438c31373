/*
 * Config assigns the connection, the energy and the offer in one call, and the public fields can
 * also be set one by one.
 */
namespace A
{
    /// <summary>
    /// The energy popup.
    /// </summary>
    public sealed class VLR : RLR
    {
        public OHR Connection;
        public HPR Energy;
        public QSR Offer;

        public void Config(OHR connection, HPR energy, QSR offer)
        {
            Connection = connection;
            Energy = energy;
            Offer = offer;
        }
    }
}
