/*
 * QOV works over ZV requests, ROV responses and SOV frames with byte headers; BBV returns a JJ
 * from a context slice.
 */
namespace A
{
	public interface QOV
	{
		void OV(ZV request);

		bool SV(ROV response);

		byte LV(SOV frame, byte header);

		byte[] DV(SOV frame);

		byte[] XV(byte header, byte[] data);
	}

	public interface BBV
	{
		JJ I(YBV context, int offset, int length);
	}
}
