/*
 * Declares a sealed store product type that has no members.
 */
namespace A
{
    public sealed class AppStoreProduct
    {    }
}
