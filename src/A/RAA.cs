using System;

namespace A
{
    /// <summary>
    /// A speech bubble: its message and what runs once it closes.
    /// </summary>
    public sealed class RAA : RLR
    {
        public LocalizedText Message;
        public Action OnClose;

        public void Config(LocalizedText message, Action onClose)
        {
            Message = message;
            OnClose = onClose;
        }
    }
}
