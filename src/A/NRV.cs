/*
 * Interface with one parameterless method, VV, returning a VRV.
 */
namespace A
{
	public interface NRV
	{
		VRV VV();
	}
}
