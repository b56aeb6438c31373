/*
 * Where a message box is placed: default, over the grid, or over the enemies.
 */
namespace A
{
    public enum MessageBoxAnchors
    {
        Default,
        BattleOverGrid,
        BattleOverEnemies,
    }
}
