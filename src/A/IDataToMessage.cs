/*
 * DHV raises AIN and IIN events, the second carrying a reason string; its NV takes a ZV request
 * with an OHV type.
 */
namespace A
{
	public delegate void AIN(DHV provider);

	public delegate void IIN(DHV provider, string reason);

	public interface DHV
	{
		event AIN I;

		event IIN Z;

		bool BV { get; }

		void VV();

		void NV(ZV request, OHV type);
	}
}
