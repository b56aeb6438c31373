/*
 * A ScriptableObject asset that holds a two-colour ButtonColors pair for each of seven ball
 * colours. It maps a ButtonColor value to its pair.
 */
using UnityEngine;

namespace Pellevex.UrzaApp.ServerCommon
{
    public sealed class RaldeNoGraphics : ScriptableObject
    {
        public ButtonColors BallBlue;

        public ButtonColors BallBrightBlue;

        public ButtonColors BallGreen;

        public ButtonColors BallPurple;

        public ButtonColors BallRed;

        public ButtonColors BallYellow;

        public ButtonColors BallOrange;

        public ButtonColors GetColorsForColorId(ButtonColor buttonColor)
        {
            switch (buttonColor)
            {
                case ButtonColor.Green:
                    return BallGreen;
                case ButtonColor.Red:
                    return BallRed;
                case ButtonColor.Purple:
                    return BallPurple;
                case ButtonColor.Yellow:
                    return BallYellow;
                case ButtonColor.Blue:
                    return BallBlue;
                case ButtonColor.BrightBlue:
                    return BallBrightBlue;
                case ButtonColor.Orange:
                    return BallOrange;
                // Any ButtonColor value not listed above falls back to the bright-blue pair.
                default:
                    return BallBrightBlue;
            }
        }
    }

    [System.Serializable]
    [Renamable]
    public sealed class ButtonColors
    {
        public Color ColorA;
        public Color ColorB;
    }
}
