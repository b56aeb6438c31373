using GameLogic;

namespace A
{
    /// <summary>
    /// Records that a video ad was watched.
    /// </summary>
    public sealed class ViewVideoAdOperation : DNF
    {
        public override OperationType OperationType => OperationType.ViewVideoAd;
    }
}
