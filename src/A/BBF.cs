using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// One enemy place in a wave: which enemy of the level stands there, or any enemy of the
    /// same width when Z is set, and where its left and bottom edges are, in thousandths of a
    /// column.
    /// </summary>
    public sealed class BBF
    {
        [Json(Optional = true)] public int EnemyIndex;
        [Json(Optional = true)] public bool Z;
        [Json] public int SizeInColumns;
        [Json] public int LeftPositionPerMil;
        [Json] public int BottomPositionPerMil;
    }
}
