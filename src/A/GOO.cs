/*
 * Exposes a byte array OO, a flag ZO, an RI-returning CO, and YO.
 */
namespace A
{
	public interface GOO
	{
		RI CO();
		byte[] OO { get; }
		void YO();
		bool ZO { get; }
	}
}
