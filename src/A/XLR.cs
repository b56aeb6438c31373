/*
 * Part of a partial window class. While enabled, it wires its close button, its positions button
 * and each entry in m_Tabs to CG, and it unwires all of them when disabled. MO calls CG and then
 * passes m_OnCloseCallback to GVN.I.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed partial class XLR : RLR
    {
        public ACA Heading;
        public Button CloseButton;
        public Button PositionsButton;
        public Image TopButtonOverlay;

        public ACA UserPosition;

        public RectTransform Content;
        public GameObject TabsContainer;
        private System.Action m_OnCloseCallback;
        private List<NLR> m_Tabs = new List<NLR>();

        [UsedImplicitlyAttribute]
        private void OnEnable()
        {
            AddListeners();
        }

        [UsedImplicitlyAttribute]
        private void OnDisable()
        {
            RemoveListeners();
        }

        private void AddListeners()
        {
            CloseButton.onClick.AddListener(CG);
            // PositionsButton gets its listener only while its Button component is enabled, and
            // through MXF.I rather than directly.
            if (PositionsButton.enabled)
            {
                MXF.I(this, 0.2f, AssignPositionsListener);
            }
            // Each tab receives CG through VR here and is released through WR in RemoveListeners,
            // so both loops must see the same m_Tabs contents.
            foreach (var tab in m_Tabs)
            {
                tab.VR(CG);
            }
        }

        private void RemoveListeners()
        {
            CloseButton.onClick.RemoveAllListeners();
            // RemoveAllListeners runs whether or not a listener was attached, so disabling always
            // leaves this button with no listeners.
            PositionsButton.onClick.RemoveAllListeners();
            foreach (var tab in m_Tabs)
            {
                tab.WR();
            }
        }

        public override void MO()
        {
            CG();
            GVN.I(m_OnCloseCallback);
        }

        private void AssignPositionsListener()
        {
            PositionsButton.onClick.AddListener(CG);
        }
    }
}
