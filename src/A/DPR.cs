using UnityEngine;

namespace A
{
    /// <summary>
    /// A character or vehicle: its icon (FA), badge (HA) and car sprite (KA), each plain or in its
    /// variant.
    /// </summary>
    public sealed class DPR : ScriptableObject
    {
        public Sprite I;
        public Sprite Z;
        public Sprite NR;
        public Sprite RR;
        public Sprite AR;
        public Sprite VR;

        public Sprite FA(bool variant)
        {
            return variant ? Z : I;
        }

        public Sprite HA(bool variant)
        {
            return variant ? RR : NR;
        }

        public Sprite KA(bool variant)
        {
            return variant ? VR : AR;
        }
    }
}
