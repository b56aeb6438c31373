/*
 * Interface with a bool getter and setter pair, getters for IBV and JJ, and GN and TN, which take
 * level and description bytes.
 */
namespace A
{
    public interface VVV
    {
        bool KN();

        void ZN(bool value);

        IBV DN();

        JJ XN();

        /// <summary>
        /// GN also carries a message and an exception, whereas TN takes only the two bytes.
        /// </summary>
        void GN(byte level, byte description, string message, System.Exception exception);

        void TN(byte level, byte description);

        void WN();
    }
}
