/*
 * Hero-side combatant (MA is false) that builds exactly like RVF. AF accepts only other heroes
 * whose Index differs by at most one, which includes the unit itself.
 */
using GameLogic.Battle;
using GameLogic.Characters;
using System;

namespace A
{
	public sealed class UVF : RVF
	{
		public UVF(HeroConfig source, HeroDefinition targetDefinition, BattleConfiguration dzf, AMF heroesData, TroopInformation troop, JMF data, int index) : base(source, targetDefinition, dzf, heroesData, data, troop, index)
		{
		}
		
		public override bool MA
		{
			get
			{
				return false;
			}
		}

		public override bool AF(RVF target)
		{
			return target.MA ? false : Math.Abs(target.Index - Index) <= 1;
		}
	}
}
