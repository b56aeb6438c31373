/*
 * Config sets the heading from the title, the top overlay's icon and the close callback.
 */
using System;
using UnityEngine;

namespace A
{
    public sealed partial class XLR
    {
        public void Config(LocalizedText title, LocalizedText message, Sprite icon, Action onClose, DialogType type, params NLR.LKR[] buttons)
        {
            Heading.JA(title);
            TopButtonOverlay.sprite = icon;
            m_OnCloseCallback = onClose;
        }
    }
}
