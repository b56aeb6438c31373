/*
 * The three hero sorting choices: by power, element or name.
 */
namespace A
{
    public enum HeroSortingType
    {
        ByPower,
        ByElement,
        ByName
    }
}
