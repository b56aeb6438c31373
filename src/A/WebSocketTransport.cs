/*
 * Callback signature receiving only an FHV event source.
 */
namespace A
{
	public delegate void KAN(FHV eventSource);
}
