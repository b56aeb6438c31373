/*
 * Hashes values with Murmur-style mixing. Ordered mode chains each added hash into the previous
 * one, so order matters. Unordered mode keeps a sum, an XOR and a product of the added hashes, so
 * order does not. QA mixes the state and finishes it with the element count.
 */
using System;
using UnityEngine;

namespace A {

public sealed class ZUF {

    public static uint I;

	uint sum;
	uint xor;
	uint count;
	readonly bool ordered;
	uint product = 0x1;
	uint orderedHash = 0xb592f7ae;

	public ZUF(bool ordered) {
		this.ordered = ordered;
	}

	static uint MixHash(uint h, uint k) {
		h = MixKey(h, k);
		h = RotateLeft(h, 13);
		return h * 5 + 0xe6546b64;
	}

	static uint MixKey(uint h, uint k) {
		k *= 0xcc9e2d51;
		k = RotateLeft(k, 15);
		k *= 0x1b873593;
		return h ^ k;
	}

	static uint RotateLeft(uint x, int r) {
		return (x << r) | (x >> (32 - r));
	}

	static uint Finish(uint h, uint len) {
		return FinalMix(h ^ len);
	}

	static uint FinalMix(uint h) {
		h ^= h >> 16;
		h *= 0x85ebca6b;
		h ^= h >> 13;
		h *= 0xc2b2ae35;
		h ^= h >> 16;
		return h;
	}

	public void TA(string key, uint value) {
		UA(LA(key) ^ value);
	}

	public void UA(uint hash) {
		if (ordered)
			orderedHash = MixHash(orderedHash, hash);
		else {
			sum += hash;
			xor ^= hash;
			// Zeros are left out of the product so that a single zero hash does not wipe it out;
			// they still change sum and count.
			if (hash != 0)
				product *= hash;
		}
		count++;
	}

	public static uint OA(bool value) {
		return value ? 1231u : 1237u;
	}

	public static uint XA(float value) {
		return BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
	}

	public static uint LA(string value) {
		var h = 0xf7ca7fd2u;
		var i = 0;
		// Characters are packed in pairs into 32-bit blocks; for "abc" the block is ('a' << 16) +
		// 'b', then 'c' is mixed alone and the length 3 goes into Finish.
		for (; i + 1 < value.Length; i += 2) {
			var k = ((uint) value[i] << 16) + value[i + 1];
			h = MixHash(h, k);
		}
		if (i < value.Length)
			h = MixKey(h, value[i]);
		return Finish(h, (uint) value.Length);
	}

    public uint QA()
    {
        if (ordered)
            return Finish(orderedHash, count);
        // Sum, XOR and product are mixed in a fixed order, and count is mixed in last, so sets
        // with equal sums but different sizes still differ.
        return Finish(MixKey(MixHash(MixHash(0xe73a8b15, sum), xor), product), count);
    }
}

}
