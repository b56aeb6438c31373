/*
 * Holds eleven UBO entries as serialized asset fields and maps a ButtonColor value to one of them
 * through GO.
 */
#region Imports

using UnityEngine;

#endregion

namespace Game
{
    public sealed class FBO : ScriptableObject
    {
        public UBO Z;
        public UBO I;
        public UBO CO;
        public UBO OO;
        public UBO YO;
        public UBO ZO;
        public UBO PO;
        public UBO NO;
        public UBO AO;
        public UBO VO;
        public UBO DO;

        public UBO GO(ButtonColor buttonColor)
        {
            switch (buttonColor)
            {
                case ButtonColor.ZO:
                    return Z;
                case ButtonColor.OO:
                    return I;
                case ButtonColor.YO:
                    return CO;
                case ButtonColor.CO:
                    return YO;
                case ButtonColor.I:
                    return OO;
                case ButtonColor.PO:
                    return ZO;
                case ButtonColor.NO:
                    return PO;
                case ButtonColor.AO:
                    return NO;
                case ButtonColor.VO:
                    return AO;
                case ButtonColor.DO:
                    return VO;
                case ButtonColor.GO:
                    return DO;
                default:
                    return I;
            }
        }
    }
}
