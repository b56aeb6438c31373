/*
 * Extends OVO with an inner OVO, ZO, and an integer PO.
 */
namespace A
{
	public interface CVO : OVO
	{
		OVO ZO { get; }

		int PO { get; }
	}
}
