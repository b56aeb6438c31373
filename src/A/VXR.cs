/*
 * A plain holder of a sprite and a colour, with no behaviour.
 */
using UnityEngine;

namespace A
{
    public sealed class VXR
    {
        public Sprite Z;
        public Color NR;
    }
}
