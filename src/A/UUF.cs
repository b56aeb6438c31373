/*
 * Pseudo-random generator built from two 32-bit shift registers, low and high. Its whole 64-bit
 * state is the JSON member State, so a generator can be saved, restored with IA, and copied with
 * RA.
 */
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A {

public sealed class UUF {
    uint low;
    uint high;
	
	[UsedImplicitly]
	public UUF() {
	}

	[Json]
	long State {
		get { return ((long) high << 32) | low; }
		set {
			high = (uint) (value >> 32);
			low = (uint) value;
		}
	}

	public static UUF FA(int seedIn) {
		var res = new UUF();
		var seed = seedIn;
		seed = (seed >> 16 ^ seed) * 0x45d9f3b;
		res.high = (uint) seed;
		seed = (seed >> 16 ^ seed) * 0x45d9f3b;
		seed = seed >> 16 ^ seed;
		res.low = (uint) (seed + 1);

		return res;
	}

	public static UUF IA(long state) {
		return new UUF {
			State = state
		};
	}

	/// <summary>
	/// Galois-style shift: shifts right and XORs in the mask when the bit shifted out was 1.
	/// </summary>
	uint Step(ref uint x, uint mask) {
		if ((x & 1) == 1)
			x = (x >> 1) ^ mask;
		else
			x >>= 1;
		return x;
	}

	public int EA(int max) {
		return EA() % max;
	}

	public int EA(int min, int max) {
		return min + EA() % (1 + max - min);
	}

	public int EA() {
		Step(ref low, 0xB4BCD35C);
		var a = Step(ref low, 0xB4BCD35C);
		var b = Step(ref high, 0x7A5BC2E3);
		// Clearing the sign bit keeps the result non-negative, so EA(max) falls in 0 to max-1.
		return (int) (a ^ b) & int.MaxValue;
	}

	public bool CA(int percent) {
		// Compares against 0 to 999, so CA(50) is true about 5% of the time.
		return EA(1000) < percent;
	}

	public UUF RA() {
		return UUF.IA(State);
	}

	public override string ToString() {
		return State.ToString("D");
	}
}

}
