using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// One recorded real-money transaction, keyed by TransactionId in the shop state.
    /// </summary>
    public sealed class IRI
    {
        [Json] public string TransactionId;
        [Json] public string ProductId;
        [Json] public long Time;
    }
}
