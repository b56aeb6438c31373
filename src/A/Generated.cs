/*
 * Three small interfaces: ENV maps an NNV to an NNV; EYV and PBV expose properties.
 */
namespace A
{
	public interface ENV
	{
		NNV Z(NNV value);
	}

	public interface EYV
	{
		ENV VV { get; }

		bool NV { get; }
	}

	public interface PBV
	{
		SW Z { get; }
	}
}
