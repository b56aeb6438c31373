using GameLogic;

namespace A
{
    /// <summary>
    /// A change raised by the game logic; VA names its kind.
    /// </summary>
    public abstract class GNF
    {
        public abstract GameProgressEventType VA { get; }
    }
}
