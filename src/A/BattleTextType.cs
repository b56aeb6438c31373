/*
 * Kinds of battle text: dodge, crit, strong or healing.
 */
namespace A
{
    public enum BattleTextType
    {
        Dodge,
        Crit,
        Strong,
        Healing
    }
}
