/*
 * Which side an effect reaches: heroes, enemies, both, or the board.
 */
namespace GameLogic.Characters
{
	public enum SideAffectedType
	{
		Heroes,
		Enemies,
		Both,
		Board
	}
}
