/*
 * Attack result from LZF that also keeps the attacking enemy in YA, with mana delta fixed at 0.
 */
using GameLogicSupport.Json;
using GameLogic.Characters;

namespace A
{
	public sealed class WVF : LZF
	{
		public WVF(int step, TVF attackingUnit, RVF targetUnit, int deltaHealth, bool isSpecialSkillResult, bool additionalFlag) : base(step, targetUnit, deltaHealth, 0, isSpecialSkillResult, false, false, additionalFlag)
		{		
			YA = attackingUnit;
		}
		
		public TVF YA;
	}
}
