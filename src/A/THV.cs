/*
 * Interface whose only member is a read-only unsigned 64-bit InvocationId.
 */
namespace A
{
    public interface THV
    {
        ulong InvocationId { get; }
    }
}
