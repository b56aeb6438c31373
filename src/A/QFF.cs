using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// Chat panel: the global and alliance tabs, the message list, the text field with its send
    /// button, the "not connected" cover and the unread badge of the alliance tab. It reports what
    /// the player does to the chat screen (RFF).
    /// </summary>
    public sealed class QFF : MonoBehaviour
    {
        [UsedImplicitly, SerializeField] private LYF tabs;
        [UsedImplicitly, SerializeField] private DFF input;
        [UsedImplicitly, SerializeField] private XHA sendButton;
        [UsedImplicitly, SerializeField] private XHA closeButton;
        [UsedImplicitly, SerializeField] private ScrollRect scroll;
        [UsedImplicitly, SerializeField] private RectTransform content;
        [UsedImplicitly, SerializeField] private RectTransform rowTemplate;
        [UsedImplicitly, SerializeField] private GameObject disconnected;
        [UsedImplicitly, SerializeField] private GameObject allianceBadge;
        [UsedImplicitly, SerializeField] private AYA allianceBadgeCount;

        private RFF controller;
        private OQF<WFF, SFF> list;
        private readonly List<WFF> messages = new List<WFF>();
        private bool tabsReady;

        [UsedImplicitly]
        private void Update()
        {
            if (list != null)
            {
                list.KF();
            }
        }

        /// <summary>
        /// Binds the panel to the chat screen and shows the tab; the screen loads the tab's channel
        /// once it is shown, so only the player's taps on a tab reach it.
        /// </summary>
        public void AF(RFF a, TabType tab)
        {
            controller = a;
            if (!tabsReady)
            {
                tabs.AA(new List<TabType> { TabType.ChatGlobal, TabType.ChatAlliance });
                sendButton.LF = Send;
                closeButton.LF = a.ZNF;
                tabsReady = true;
            }
            tabs.Z -= OnTabChanged;
            tabs.FA(tab);
            tabs.Z += OnTabChanged;
        }

        /// <summary>
        /// The alliance tab needs an alliance; without one the screen explains why and the global
        /// tab stays.
        /// </summary>
        private void OnTabChanged(TabType tab)
        {
            if (tab == TabType.ChatAlliance && !controller.JZF)
            {
                controller.EUI();
                tabs.FA(TabType.ChatGlobal);
                return;
            }
            controller.AUI(tab == TabType.ChatAlliance ? ChatChannel.Alliance : ChatChannel.Global);
        }

        /// <summary>
        /// Whether the chat server is reachable: sending is only possible while it is.
        /// </summary>
        public void EF(bool connected)
        {
            disconnected.SetActive(!connected);
            sendButton.UMA(connected);
        }

        public void FF(int maxLength)
        {
            input.FF = maxLength;
        }

        /// <summary>
        /// Adds one message at the end of the shown list.
        /// </summary>
        public void HF(WFF a)
        {
            messages.Add(a);
            Rebuild();
        }

        /// <summary>
        /// Shows these messages, oldest first, scrolled to the newest.
        /// </summary>
        public void RF(List<WFF> a)
        {
            messages.Clear();
            messages.AddRange(a);
            Rebuild();
        }

        /// <summary>
        /// Unread alliance messages; the badge is hidden at zero.
        /// </summary>
        public void WF(int unread)
        {
            allianceBadge.SetActive(unread > 0);
            allianceBadgeCount.KI(unread.ToString("D"));
        }

        private void Send()
        {
            string text = input.AF.Trim();
            if (text.Length == 0)
            {
                return;
            }
            input.AF = string.Empty;
            controller.IUI(text);
        }

        private void Rebuild()
        {
            var items = new List<KeyValuePair<string, WFF>>(messages.Count);
            for (int i = 0; i < messages.Count; i++)
            {
                items.Add(new KeyValuePair<string, WFF>(i.ToString("D"), messages[i]));
            }
            list = new OQF<WFF, SFF>(items, rowTemplate, scroll, content, false);
            list.ZA(0f);
        }
    }
}
