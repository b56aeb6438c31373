/*
 * Where a pointing arrow sits; CKF.QYI takes one when pointing at a tile.
 */
namespace A
{
    public enum ArrowPosition
    {
        None,
        Up,
        Down,
        Left,
        Right,
        TopRight,
    }
}
