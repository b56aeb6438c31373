/*
 * Delegate taking an EHV connection and an untyped data object.
 */
namespace A
{
    public delegate void UAN(EHV connection, object data);
}
