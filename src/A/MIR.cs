/*
 * Value type bundling a UIR kind, a port, width, height, offset, length and index integers, a
 * 64-bit identifier, a count and unsigned flags.
 */
using UnityEngine;

namespace A
{
    public struct MIR
    {
        /// <summary>
        /// UIR is a flags enum, so Kind may hold several of IPv4, IPv6 and Hostname at once.
        /// </summary>
        public UIR  Kind;
        public int  Port;
        public int  Width;
        public int  Height;
        public int  Offset;
        public int  Length;
        public int  Index;
        public ulong    Identifier;
        public int  Count;
        public uint Flags;
    }
}
