/*
 * JSON-loaded bundle of logic, map and battle configuration plus per-level parameters, each made
 * of a seed and a team of hero and troop entries.
 */
using System.Collections.Generic;
using GameLogicSupport.Json;
using UnityEngine;

namespace A
{
	public sealed class UTA
	{
		[Json]
		public XNF Logic;

		[Json]
		public MapConfiguration Map;

		[Json]
		public BattleConfiguration Battle;

		[Json]
		public List<WTA> LevelParameters;

		/// <summary>
		/// Logic.Map and Logic.Battle must be set before the two calls, since both calls go through
		/// those fields; a missing Logic throws NullReferenceException on the first line.
		/// </summary>
		[VUF]
		private void Init()
		{
			Logic.Map = Map;
			Logic.Battle = Battle;
			Logic.Map.KA(null);
			Logic.Battle.JA(Logic);
		}

		public sealed class WTA
		{
			[Json]
			public int Seed;

			[Json]
			public List<TTA> TeamMembers;
		}

		public sealed class TTA
		{
			[Json]
			public string HeroId;

			[Json]
			public int HeroLevel;

			[Json]
			public int AscensionLevel;

			[Json]
			public string TroopId;

			[Json]
			public int TroopLevel;
		}
	}
}
