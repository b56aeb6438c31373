/*
 * Four character stats: health, attack, defense and critical.
 */
namespace A
{
    public enum CharacterStat
    {
        Health,
        Attack,
        Defense,
        Critical,
    }
}
