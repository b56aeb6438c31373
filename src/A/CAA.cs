using System;

namespace A
{
    /// <summary>
    /// A tournament result: the place reached and its reward.
    /// </summary>
    public sealed class CAA : RLR
    {
        public int Position;
        public int Reward;
        public Action OnContinue;
        public Action OnClose;

        public void Config(int position, int reward, Action onContinue, Action onClose)
        {
            Position = position;
            Reward = reward;
            OnContinue = onContinue;
            OnClose = onClose;
        }
    }
}
