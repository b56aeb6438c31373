/*
 * Text sizes; Small, Default, Medium, Large, RA and IA are aliases sharing the numbered members'
 * values.
 */
namespace A
{
    public enum TextSize
    {
        Tiny30,
        Small35,
        MediumRare40,
        Medium45,
        MediumPlus55,
        Big70,
        Huge80,
        Small = Small35,
        Default = MediumRare40,
        Medium = Medium45,
        Large = MediumPlus55,
        RA = Small35,
        IA = Medium45,
    }
}
