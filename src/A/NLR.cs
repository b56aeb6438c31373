using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// A dialog button. VR makes a click also run the given action (closing the dialog), WR undoes
    /// that; LKR describes a button: its label, action and colour.
    /// </summary>
    public sealed class NLR : MonoBehaviour
    {
        public Button I;

        public void VR(UnityAction onClick)
        {
            I.onClick.AddListener(onClick);
        }

        public void WR()
        {
            I.onClick.RemoveAllListeners();
        }

        public sealed class LKR
        {
            public LocalizedText I;
            public Action Z;
            public ButtonColor NR;

            public LKR(LocalizedText label, Action action, ButtonColor color)
            {
                I = label;
                Z = action;
                NR = color;
            }
        }
    }
}
