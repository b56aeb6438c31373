using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// An owned troop's progress: which troop it is, its level and the XP held toward the next level.
    /// </summary>
    public sealed class ZMF
    {
        [Json]
        public string Id;

        [Json]
        public int Level;

        [Json(Optional = true)]
        public int Xp;
    }
}
