/*
 * Trail with no members; catalogues and drop items hold instances of it.
 */
namespace A
{
    public sealed class Trail
    {
    }
}
