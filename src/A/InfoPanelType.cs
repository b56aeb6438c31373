/*
 * The three kinds of thing an info panel is for.
 */
namespace A
{
    public enum InfoPanelType
    {
        Hero,
        Enemy,
        BattleItem
    }
}
