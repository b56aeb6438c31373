/*
 * Byte flags enum: IPv4, IPv6 and Hostname occupy bits 1, 2 and 4, so they combine, for example
 * IPv4 | Hostname is 5, and All sets all eight bits as 255.
 */
using System;

namespace A {
    [Flags]
    public enum UIR : byte {
        IPv4 = (1 << 0),
        IPv6 = (1 << 1),
        Hostname = (1 << 2),
        All = 255
    }
}
