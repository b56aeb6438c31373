/*
 * Decides whether a server certificate is accepted. It takes the first certificate in the list,
 * derives bytes from it through TZV.I, and accepts only when the first 16 of those bytes match a
 * fixed sequence.
 */
using System;

namespace A
{
    public sealed class RestKitUglyHackHax : CU
    {
        /// <summary>
        /// Returns false for an empty list and at the first byte that differs. The host argument is
        /// never read, and certificates after the first are never examined.
        /// </summary>
        public bool I(Uri host, TQ[] list)
        {
            if (list.Length == 0)
            {
                return false;
            }

            var chain = list[0].XX
                .QX
                .LO();

            var data = TZV.I(chain);

            var b = data[0];

            if (b != 122)
            {
                return false;
            }

            if (data[1] != 161)
            {
                return false;
            }

            if (data[2] != 216)
            {
                return false;
            }

            if (data[3] != 198)
            {
                return false;
            }

            if (data[4] != 56)
            {
                return false;
            }

            if (data[5] != 7)
            {
                return false;
            }

            if (data[6] != 33)
            {
                return false;
            }

            if (data[7] != 13)
            {
                return false;
            }

            if (data[8] != 51)
            {
                return false;
            }

            if (data[9] != 251)
            {
                return false;
            }

            if (data[10] != 38)
            {
                return false;
            }

            if (data[11] != 187)
            {
                return false;
            }

            if (data[12] != 104)
            {
                return false;
            }

            if (data[13] != 9)
            {
                return false;
            }

            if (data[14] != 182)
            {
                return false;
            }

            if (data[15] != 206)
            {
                return false;
            }

            return true;
        }
    }
}
