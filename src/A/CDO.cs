/*
 * NA returns a CDO and OA accepts one, linking CDO instances.
 */
namespace A
{
	public interface CDO
	{
		CDO NA();
		void OA(CDO value);
	}
}
