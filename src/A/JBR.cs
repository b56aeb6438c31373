/*
 * Sealed class with no members, so its instances carry no data.
 */
namespace A
{
    public sealed class JBR
    {    }
}
