/*
 * Interface with a method taking a YBV, two pairs of PBV and SW setters, three methods taking a
 * stream, two methods returning byte arrays, and a read-only GV flag.
 */
namespace A
{
    public interface WBV
    {
        void XV(YBV context);

        void MV();

        void ZV(PBV value);

        void KV(SW value);

        bool GV { get; }

        byte[] CV();

        void TV();

        void WV(System.IO.Stream stream);

        void UV(LW value);

        void JV();

        void BN(PBV value);

        void VN(SW value);

        void NN(System.IO.Stream stream);

        void FN(System.IO.Stream stream);

        byte[] AN();
    }
}
