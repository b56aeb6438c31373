namespace A
{
    /// <summary>
    /// Receives the input of the board tiles.
    /// </summary>
    public interface HeroTileController
    {
        bool UserInputEnabled { get; }

        void Swap(NUF id, NUF direction);

        void SelectTile(NUF id);
    }
}
