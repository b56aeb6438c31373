/*
 * Pseudo-random generator built from two 32-bit words, each stepped as a Galois linear-feedback
 * shift register. The state can be saved through AV and restored with FV.
 */
using JetBrains.Annotations;

namespace A
{
	public sealed class WVN
	{
		private uint low;
		private uint high;

		private WVN()
		{
		}

		[PublicAPI]
		public static WVN NV(int seed)
		{
			var generator = new WVN();
			// NV scrambles the seed to fill high and then low.
			seed = ((seed >> 16) ^ seed) * 0x45d9f3b;
			generator.high = (uint) seed;
			seed = ((seed >> 16) ^ seed) * 0x45d9f3b;
			seed = (seed >> 16) ^ seed;
			generator.low = (uint) (seed + 1);
			return generator;
		}

		public static WVN FV(long state)
		{
			var generator = new WVN
			{
				high = (uint) (state >> 32),
				low = (uint) state
			};
			return generator;
		}

		public long AV => (((long) high) << 32) | low;

		private uint Shift(ref uint value, uint taps)
		{
			// One register step shifts right and XORs in the taps whenever the bit shifted out was
			// 1.
			var carry = ((value & 1) == 1);
			value >>= 1;
			if (carry)
			{
				value ^= taps;
			}

			return value;
		}

		public int PV(int max)
		{
			// Next is never negative, so the result lies in 0..max-1 for a positive max; a max of
			// zero throws.
			return Next() % max;
		}

		private int Next()
		{
			// low advances two steps per call and high one, and the top bit is masked off.
			Shift(ref low, 0xB4BCD35C);
			var t = Shift(ref low, 0xB4BCD35C);
			var u = Shift(ref high, 0x7A5BC2E3);
			return (int) (t ^ u) & 0x7FFFFFFF;
		}
	}
}
