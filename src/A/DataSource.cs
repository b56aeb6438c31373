/*
 * Two callbacks on an FHV source: one returns a bool, the other receives an error string.
 */
namespace A
{
	public delegate bool CAN(FHV eventSource);

	public delegate void GAN(FHV eventSource, string error);
}
