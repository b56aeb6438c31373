/*
 * A battle action state whose action type is DebugWin and whose text form is "Debug win".
 */
using GameLogic.Battle;
using GameLogicSupport.Json;

namespace A
{
	public sealed class HVF : BattleActionState
	{
		public HVF()
		{
		}
		
		public override string ToString()
		{
			return "Debug win";
		}
		
		public override BattleActionType ActionType
		{
			get
			{
				return BattleActionType.DebugWin;
			}
		}
	}
}
