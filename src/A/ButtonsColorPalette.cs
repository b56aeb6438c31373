/*
 * Asset that stores an enabled colour and a disabled colour for each named button style, looked up
 * by ButtonColor.
 */
using System;
using UnityEngine;

namespace A
{
    public sealed class ButtonsColorPalette : ScriptableObject
    {
        public ColorPair Yellow;
        public ColorPair Green;
        public ColorPair Red;
        public ColorPair Gray;
        public ColorPair Blue;
        public ColorPair Purple;
        public ColorPair Orange;
        public ColorPair PlayButton;
        public ColorPair DailyBonus;

        public ColorPair DisabledWhite;
        public ColorPair DisabledGray;

        /// <summary>
        /// Each enum value maps to the field with the same name. Any value without a case falls
        /// back to Green, so the method never returns a pair that is not in the asset.
        /// </summary>
        public ColorPair ColorsFor(ButtonColor color)
        {
            switch (color)
            {
                case ButtonColor.Yellow:
                    return Yellow;
                case ButtonColor.Green:
                    return Green;
                case ButtonColor.Red:
                    return Red;
                case ButtonColor.Blue:
                    return Blue;
                case ButtonColor.Gray:
                    return Gray;
                case ButtonColor.Purple:
                    return Purple;
                case ButtonColor.Orange:
                    return Orange;
                case ButtonColor.PlayButton:
                    return PlayButton;
                case ButtonColor.DailyBonus:
                    return DailyBonus;
                case ButtonColor.DisabledWhite:
                    return DisabledWhite;
                case ButtonColor.DisabledGray:
                    return DisabledGray;
                default:
                    return Green;
            }
        }
    }
}

namespace A
{
    /// <summary>
    /// Serializable so that Unity stores the two colours inline in the palette asset. One colour is
    /// for the enabled look and one for the disabled look.
    /// </summary>
    [Renamable, Serializable]
    public sealed class ColorPair
    {
        public Color ColorForEnabled, ColorForDisabled;
    }
}
