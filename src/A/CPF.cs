using GameLogic;

namespace A
{
    /// <summary>
    /// Raised when the video ad reward becomes available (KA true) or is used up (KA false).
    /// </summary>
    public sealed class CPF : GNF
    {
        public readonly bool KA;

        public CPF(bool available)
        {
            KA = available;
        }

        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.VideoAdsChanged; }
        }
    }
}
