namespace A
{
    /// <summary>
    /// Walking direction of a base visitor, or its wave when tapped.
    /// </summary>
    public enum LittlePersonState
    {
        Up,
        UpRight,
        Right,
        DownRight,
        Down,
        DownLeft,
        Left,
        UpLeft,
        Waving
    }
}
