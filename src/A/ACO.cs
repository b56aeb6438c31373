/*
 * Declares a single read-only LB property, I, which FCO extends.
 */
namespace A
{
	public interface ACO
	{
		LB I { get; }
	}
}
