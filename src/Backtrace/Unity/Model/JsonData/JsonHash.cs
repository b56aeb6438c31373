using System;
using System.Collections.Generic;

namespace Backtrace.Unity.Model.JsonData
{
    public sealed class JsonHash
    {
        public enum HashType
        {
            Null,
            Array,
            Object
        }

        /// <summary>
        /// Unused by the code shown.
        /// </summary>
        private static uint _randomSeed;
        private static uint _randomKey;
        private static uint _randomCeiling;

        private HashType type;
        
        private uint keyHashSum;
        private uint valueHash;
        /// <summary>
        /// Starts at 1 so the first nonzero key hash becomes the product.
        /// </summary>
        private uint valueMultiplier = 1;
        private uint length;

        /// <summary>
        /// Starting state for the array hash.
        /// </summary>
        private uint hash = 3046307758; // just a random number

        private JsonSerializableRecord? serializableRecord = null;

        private bool initializationFallbackOptional;

        public JsonHash(
            HashType type = HashType.Null,
            bool trackRecord = false,
            bool initializationFallbackOptional = false
        ){
            // The first Add call overwrites the type, so the constructor value only matters for an
            // empty hash.
            this.type = type;
            this.initializationFallbackOptional = initializationFallbackOptional;
            if (trackRecord)
            {
                // The record mirrors every Add so the hashed value can later be written out.
                serializableRecord = new JsonSerializableRecord(
                    type switch
                    {
                        HashType.Object => JsonSerializableRecord.Type.Object,
                        HashType.Array => JsonSerializableRecord.Type.Array,
                        _ => JsonSerializableRecord.Type.Null,
                    }
                );
            }
        }

        public static JsonHash HashStrings(
            IEnumerable<string> strings,
            bool trackRecord
        ){
            var hash = new JsonHash(HashType.Array, trackRecord);
            foreach (var str in strings)
            {
                hash.Add(str);
            }

            return hash;
        }

        /// <summary>
        /// Appends a new key-value pair to this object
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(string key, bool value)
        {
            serializableRecord?.Add(key, value);
            Add(key, GetHash(value));
        }

        /// <summary>
        /// Appends a new key-value pair to this object
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(string key, int value)
        {
            serializableRecord?.Add(key, value);
            Add(key, GetHash(value));
        }

        /// <summary>
        /// Appends a new key-value pair to this object
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(string key, long value)
        {
            serializableRecord?.Add(key, value);
            Add(key, GetHash(value));
        }

        /// <summary>
        /// Appends a new key-value pair to this object
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(string key, float value)
        {
            serializableRecord?.Add(key, value);
            Add(key, GetHash(value));
        }

        /// <summary>
        /// Appends a new key-value pair to this object
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(string key, string value)
        {
            serializableRecord?.Add(key, value);
            Add(key, GetHash(value));
        }

        /// <summary>
        /// Appends a new key-value pair to this object
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(string key, JsonHash value)
        {
            // Nested values are recorded only if they were created with tracking; otherwise a null
            // record is added.
            serializableRecord?.Add(key, value.AsRecord());
            Add(key, value.GetHash());
        }

        /// <summary>
        /// Appends a new value to this array
        /// </summary>
        /// <param name="value"></param>
        public void Add(bool value)
        {
            serializableRecord?.Add(value);
            Add(GetHash(value));
        }

        /// <summary>
        /// Appends a new value to this array
        /// </summary>
        /// <param name="value"></param>
        public void Add(int value)
        {
            serializableRecord?.Add(value);
            Add(GetHash(value));
        }

        /// <summary>
        /// Appends a new value to this array
        /// </summary>
        /// <param name="value"></param>
        public void Add(long value)
        {
            serializableRecord?.Add(value);
            Add(GetHash(value));
        }

        /// <summary>
        /// Appends a new value to this array
        /// </summary>
        /// <param name="value"></param>
        public void Add(float value)
        {
            serializableRecord?.Add(value);
            Add(GetHash(value));
        }

        /// <summary>
        /// Appends a new value to this array
        /// </summary>
        /// <param name="value"></param>
        public void Add(string value)
        {
            serializableRecord?.Add(value);
            Add(GetHash(value));
        }

        /// <summary>
        /// Appends a new value to this array
        /// </summary>
        /// <param name="value"></param>
        public void Add(JsonHash value)
        {
            serializableRecord?.Add(value.AsRecord());
            Add(value.GetHash());
        }

        public uint GetHash()
        {
            // Null hashes to uint.MaxValue; arrays depend on order and objects do not.
            return type switch
            {
                JsonHash.HashType.Array => Finalize(hash, length),
                JsonHash.HashType.Object => Finalize(ConcatenateUnordered(Concatenate(Concatenate(3879373589, keyHashSum), valueHash), valueMultiplier), length),
                _ => uint.MaxValue
            };
        }

        /// <summary>
        /// The unchecked cast may give a negative int; equal content gives equal codes.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)GetHash();
        }

        /// <summary>
        /// Gets JSON serializable JSON record
        ///
        /// <remarks>
        /// Null when trackRecord has not been true
        /// </remarks>
        /// </summary>
        /// <returns></returns>
        public JsonSerializableRecord? AsRecord()
        {
            return serializableRecord;
        }

        private static uint Concatenate(uint hash, uint length)
        {
            // Murmur3-style mix of the value followed by the block step, so element order matters.
            length *= 3432918353;
            length = RotateLeft(length, 15);
            length *= 461845907;
            hash ^= length;
            hash = RotateLeft(hash, 13);
            return hash * 5 + 3864292196;
        }

        /// <summary>
        /// Same value mix without the rotate and add, used for the odd tail and the order-free
        /// product.
        /// </summary>
        private static uint ConcatenateUnordered(uint hash, uint length)
        {
            length *= 3432918353;
            length = RotateLeft(length, 15);
            length *= 461845907;
            hash ^= length;
            return hash;
        }

        private static uint RotateLeft(uint x, int r)
        {
            // Valid for r from 1 to 31.
            return x << r | x >> 32 - r;
        }

        /// <summary>
        /// Folds in the length so inputs differing only by trailing empty items differ, then
        /// avalanches.
        /// </summary>
        private static uint Finalize(uint h, uint len)
        {
            return BitMix(h ^ len);
        }

        /// <summary>
        /// Murmur3 finalizer.
        /// </summary>
        private static uint BitMix(uint h)
        {            
            h ^= h >> 16;
            h *= 0x85ebca6b;
            h ^= h >> 13;
            h *= 0xc2b2ae35;
            h ^= h >> 16;
            return h;
        }

        private void Add(string key, uint value)
        {
            // Adding a key-value pair turns the hash into an object, even if it began as an array.
            type = HashType.Object;
            // Key and value are tied before combining, so moving a value to another key changes
            // the hash.
            uint hashedKey = GetHash(key) ^ value; // XOR key and value hash.
            keyHashSum += hashedKey;
            valueHash ^= hashedKey;

            // Zero is skipped because it would zero the product permanently.
            if (hashedKey != 0)
            {
                valueMultiplier *= hashedKey;
            }

            ++length;
        }

        private void Add(uint value)
        {
            // Adding a bare value turns the hash into an array and joins the array chain.
            type = HashType.Array;
            hash = Concatenate(hash, value);
            ++length;
        }

        private static uint GetHash(bool value)
        {
            // Two distinct constants keep false from hashing to zero.
            return (uint)(value ? 1231 : 1237);
        }

        private static uint GetHash(long value)
        {
            // Low 32 bits combined with the mixed high 32 bits, so no bits are lost.
            return ConcatenateUnordered(unchecked((uint)value), unchecked((uint)(value >> 32)));
        }

        private static uint GetHash(float value)
        {
            // Uses the raw IEEE bits, so 0.0 and -0.0 hash differently.
            return BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
        }

        /// <summary>
        /// A null string throws here.
        /// </summary>
        private static uint GetHash(string value)
        {
            uint hash = 4157243346;
            int i = 0;
            for (; i + 1 < value.Length; i += 2)
            {
                // Two UTF-16 units packed into one 32-bit block; "ab" becomes 0x00610062.
                uint data = ((uint)value[i] << 16) + value[i + 1];
                hash = Concatenate(hash, data);
            }

            // An odd last character is mixed alone; the empty string hashes to Finalize of the
            // start value and 0.
            if (i < value.Length)
            {
                hash = ConcatenateUnordered(hash, value[i]);
            }

            return Finalize(hash, (uint)value.Length);
        }
    }
}
