namespace A
{
    /// <summary>
    /// Result of a lottery reveal: PrizeType says which one of I, Z or FD holds the prize.
    /// </summary>
    public sealed class WZD
    {
        public enum LotteryPrizeType
        {
            /// <summary>
            /// No factory creates this value, so only the default of prizeType can yield it.
            /// </summary>
            I,
            Z,
            FD,
            DD
        }

        public IUD I;
        public int Z;
        public int FD;

        /// <summary>
        /// Private constructor; instances come only from the factories below, so the type and its
        /// field always match.
        /// </summary>
        private WZD()
        {
        }


        private LotteryPrizeType prizeType;

        public LotteryPrizeType PrizeType
        {
            get
            {
                return prizeType;
            }

            private set
            {
                prizeType = value;
            }
        }

        public static WZD ND(int amount)
        {
            return new WZD
            {
                PrizeType = LotteryPrizeType.Z,
                Z = amount
            };
        }

        public static WZD VD(int amount)
        {
            return new WZD
            {
                PrizeType = LotteryPrizeType.FD,
                FD = amount
            };
        }

        public static WZD BD(IUD item)
        {
            return new WZD
            {
                PrizeType = LotteryPrizeType.DD,
                I = item
            };
        }
    }
}
