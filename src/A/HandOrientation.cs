/*
 * An enum of the two hand orientations: left and right.
 */
namespace A
{
    public enum HandOrientation
    {
        Left,
        Right,
    }
}
