/*
 * Builds a 32-bit hash from values added one at a time, and with retainData also records them in a
 * DZY. Named values added through SO go to an order-independent accumulator of sum, xor, product
 * of nonzero terms and count. Elements added through LO go to a running ordered mix unless the
 * hash is already keyed. RO finishes the value according to the current type, and nested VTOs
 * contribute both their RO and their DZY, so a tree of hashes collapses bottom-up into one number.
 */
namespace A
{
    using System;
    using System.Collections.Generic;

    public sealed class VTO
    {
        public enum HashType
        {
            Z,
            I,
            CO
        }

        private HashType type;

        private uint sum;

        private uint xor;

        /// <summary>
        /// Starts at 1 so the first multiplication keeps the first nonzero term.
        /// </summary>
        private uint product = 1u;

        /// <summary>
        /// Seed for the ordered mix; changing it changes every I-type hash.
        /// </summary>
        private uint orderedHash = 3046307758u;

        private uint count;

        private DZY data;

        private bool forceOrdered;

        public VTO(HashType type = HashType.Z, bool retainData = false, bool forceOrdered = false)
        {
            this.type = type;
            this.forceOrdered = forceOrdered;
            if (retainData)
            {
                this.data = new DZY((DZY.Type)((type != HashType.I) ? ((type != HashType.CO) ? DZY.Type.Z : DZY.Type.CO) : DZY.Type.I));
            }
        }

        public static VTO GO(IEnumerable<string> set, bool binary)
        {
            // Only a HashSet gets an unordered hash; any other enumerable is hashed in iteration
            // order.
            HashType type = (!(set is HashSet<string>)) ? HashType.I : HashType.CO;
            VTO hash = new VTO(type, binary, false);
            foreach (string current in set)
            {
                hash.LO(current);
            }
            return hash;
        }

        public void SO(string key, bool value)
        {
            if (data != null)
            {
                data.DY(key, value);
            }
            AddKeyed(key, HashBool(value));
        }

        public void SO(string key, int value)
        {
            if (data != null)
            {
                data.DY(key, value);
            }
            // The int is converted to float before its bits are taken, so ints beyond 2^24 in
            // magnitude can round: 16777216 and 16777217 hash the same.
            AddKeyed(key, HashFloat(value));
        }

        public void SO(string key, long value)
        {
            if (data != null)
            {
                data.DY(key, value);
            }
            // Long values go through the same float conversion and lose precision the same way.
            AddKeyed(key, HashFloat(value));
        }

        public void SO(string key, float value)
        {
            if (data != null)
            {
                data.DY(key, value);
            }
            AddKeyed(key, HashFloat(value));
        }

        public void SO(string key, string value)
        {
            if (data != null)
            {
                data.DY(key, value);
            }
            // HashString reads value.Length, so a null value throws NullReferenceException.
            AddKeyed(key, HashString(value));
        }

        public void SO(string key, VTO hashable)
        {
            if (data != null)
            {
                // The child's DZY is null unless the child was built with retainData. Its RO is
                // taken now, so anything added to the child after this call does not reach this
                // hash.
                data.DY(key, hashable.HO());
            }
            AddKeyed(key, hashable.RO());
        }

        public void LO(bool value)
        {
            if (data != null)
            {
                data.VY(value);
            }
            AddElement(HashBool(value));
        }

        public void LO(int value)
        {
            if (data != null)
            {
                data.VY(value);
            }
            AddElement(HashFloat(value));
        }

        public void LO(long value)
        {
            if (data != null)
            {
                data.VY(value);
            }
            AddElement(HashFloat(value));
        }

        public void LO(float value)
        {
            if (data != null)
            {
                data.VY(value);
            }
            AddElement(HashFloat(value));
        }

        public void LO(string value)
        {
            if (data != null)
            {
                data.VY(value);
            }
            AddElement(HashString(value));
        }

        public void LO(VTO hashable)
        {
            if (data != null)
            {
                data.VY(hashable.HO());
            }
            AddElement(hashable.RO());
        }

        public uint RO()
        {
            switch (type)
            {
                case HashType.I:
                    // The count is folded in so lists of different lengths differ even when their
                    // mixes coincide.
                    return Combine(orderedHash, count);
                case HashType.CO:
                    // Each accumulator is mixed into a fixed seed; because sum, xor and product
                    // are commutative, the order in which keys were added does not change the
                    // result.
                    return Combine(MixValue(Mix(Mix(3879373589u, sum), xor), product), count);
                default:
                    // Reached only by a hash still of type Z.
                    return uint.MaxValue;
            }
        }

        public override int GetHashCode()
        {
            // The unchecked cast wraps values above int.MaxValue to negative ints.
            return (int)RO();
        }

        public DZY HO()
        {
            return data;
        }

        private static uint Mix(uint lhs, uint rhs)
        {
            lhs = MixValue(lhs, rhs);
            lhs = RotateLeft(lhs, 13);
            return lhs * 5u + 3864292196u;
        }

        private static uint MixValue(uint lhs, uint rhs)
        {
            rhs *= 3432918353u;
            rhs = RotateLeft(rhs, 15);
            rhs *= 461845907u;
            return lhs ^ rhs;
        }

        private static uint RotateLeft(uint val, int shift)
        {
            // Callers pass shifts of 13 and 15, which stay within 1 to 31.
            return val << shift | val >> 32 - shift;
        }

        private static uint Combine(uint lhs, uint rhs)
        {
            return Avalanche(lhs ^ rhs);
        }

        private static uint Avalanche(uint key)
        {
            key ^= key >> 16;
            key *= 2246822507u;
            key ^= key >> 13;
            key *= 3266489909u;
            key ^= key >> 16;
            return key;
        }

        private void AddKeyed(string name, uint value)
        {
            // Any keyed addition switches the hash to CO, even after ordered elements; RO then
            // ignores orderedHash.
            this.type = HashType.CO;
            // XORing in the name's hash makes the same value under different keys contribute
            // differently.
            uint combined = HashString(name) ^ value;
            sum += combined;
            xor ^= combined;
            // Zero is skipped so that one zero term cannot zero the whole product; sum, xor and
            // count still record it.
            if (combined != 0u)
            {
                product *= combined;
            }
            count += 1u;
        }

        private void AddElement(uint value)
        {
            if (type != HashType.CO)
            {
                type = HashType.I;
                orderedHash = Mix(orderedHash, value);
            }
            else
            {
                sum += value;
                xor ^= value;
                if (value != 0u)
                {
                    product *= value;
                }
            }
            count += 1u;
        }

        private static uint HashBool(bool value)
        {
            // Two distinct constants keep false and true apart.
            return (!value) ? 1237u : 1231u;
        }

        private static uint HashFloat(float value)
        {
            // Uses the raw IEEE 754 bit pattern, so 0f and -0f hash differently.
            return BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
        }

        private static uint HashString(string value)
        {
            uint hash = 4157243346u;
            int i;
            // Two characters per step: "abc" mixes ('a' << 16) + 'b', then 'c' through MixValue,
            // and finally the length 3 through Combine.
            for (i = 0; i + 1 < value.Length; i += 2)
            {
                uint pair = ((uint)value[i] << 16) + value[i + 1];
                hash = Mix(hash, pair);
            }
            if (i < value.Length)
            {
                hash = MixValue(hash, value[i]);
            }
            return Combine(hash, (uint)value.Length);
        }
    }
}
