/*
 * Three view kinds, Menu, Overlay and Race, numbered from zero.
 */
namespace A
{
    public enum ViewCategory
    {
        Menu,
        Overlay,
        Race,
    }
}
