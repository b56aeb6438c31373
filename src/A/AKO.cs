/*
 * Describes one lottery prize. The private constructor leaves the two static factories as the only
 * way to build one: YO sets PrizeType.I and puts the energy amount in I, and ZO sets PrizeType.CO
 * with the brand image in Z and the Duplicate flag.
 */
namespace A
{
    public sealed class AKO
    {
        public SJO Z;
        public int I;

        private AKO() { }

        public LotteryPrizeType PrizeType { get; private set; }
        public bool Duplicate { get; private set; }

        public static AKO YO(int energy)
        {
            return new AKO
            {
                PrizeType = LotteryPrizeType.I,
                I = energy
            };
        }

        public static AKO ZO(SJO brandImage, bool duplicate)
        {
            return new AKO
            {
                PrizeType = LotteryPrizeType.CO,
                Z = brandImage,
                Duplicate = duplicate
            };
        }

        public enum LotteryPrizeType
        {
            Z,
            I,
            CO
        }
    }
}
