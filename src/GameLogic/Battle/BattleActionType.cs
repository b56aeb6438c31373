/*
 * Kinds of battle action; using an item reports UseItem.
 */
namespace GameLogic.Battle
{
	public enum BattleActionType
	{
		SwitchElements,
		UseHeroSpecial,
		UseItem,
		ReviveHeroes,
		DebugWin,
		TriggerSpecialElement
	}
}
