/*
 * Contract whose single call, Z, maps one VAR value to another VAR.
 */
namespace A
{
	public interface UAR
	{
		VAR Z(VAR value);
	}
}
