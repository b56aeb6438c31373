/*
 * Snapshot base for one combatant in a battle log. The full constructor copies Health and Mana
 * from the character's current values, and the caller supplies level, max health and the role
 * flags. The parameterless constructor leaves every field at its default, including a null
 * StatusEffects.
 */
using System.Collections.Generic;

namespace GameLogic.Battle
{
	public abstract class BattleCharacterLog
	{
		public int Index;
		public BattleCharacterState Character;
		public int Level;
		public int Mana;
		public int MaxHealth;
		public int Health;
		public bool IsAttacker;
		public bool IsDefeated;
		public List<StatusEffectLog> StatusEffects;
		public bool IsHero;
		public bool IsBoss;
		public bool IsSummoned;

		protected BattleCharacterLog()
		{
		}

		protected BattleCharacterLog(int index, BattleCharacterState character, int level, int maxHealth, bool isHero, bool isBoss, bool isSummoned, bool isAttacker)
		{
			Index = index;
			Character = character;
			Level = level;
			MaxHealth = maxHealth;
			Health = character.CurrentHealth;
			Mana = character.CurrentMana;
			IsHero = isHero;
			IsBoss = isBoss;
			IsSummoned = isSummoned;
			IsAttacker = isAttacker;
		}
	}
}
