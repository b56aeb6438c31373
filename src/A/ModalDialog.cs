/*
 * Holds everything needed to show a modal dialog. Each field is readonly and is set once by the
 * constructor with no checks, so any of them may be null. The Buttons array is stored as passed
 * rather than copied, so later changes the caller makes to it still show.
 */
using System;

namespace A
{
    /// <summary>
    /// A dialog with a title, a message, an image and its buttons.
    /// </summary>
    public sealed class ModalDialog
    {
        public readonly string Name;
        public readonly LocalizedText Title;
        public readonly LocalizedText Message;
        public readonly DialogImage Image;
        public readonly DialogType Type;
        public readonly Action OnClose;
        public readonly Button[] Buttons;

        public ModalDialog(string name, LocalizedText title, LocalizedText message, DialogImage image, DialogType type,
            Action onClose, Button[] buttons)
        {
            Name = name;
            Title = title;
            Message = message;
            Image = image;
            Type = type;
            OnClose = onClose;
            Buttons = buttons;
        }

        /// <summary>
        /// One dialog button: its label, its action and its colour, each fixed at construction.
        /// </summary>
        public sealed class Button
        {
            public readonly LocalizedText Text;
            public readonly Action Action;
            public readonly ButtonColor Color;

            public Button(LocalizedText text, Action action, ButtonColor color)
            {
                Text = text;
                Action = action;
                Color = color;
            }
        }
    }
}
