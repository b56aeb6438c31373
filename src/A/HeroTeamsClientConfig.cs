/*
 * JSON-mapped records: GTA names a team and lists YTA members, each giving a hero id, level,
 * ascension, special level and troop id.
 */
using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
	public sealed class GTA
	{
		[Json]
		public string TeamId;

		[Json]
		public List<YTA> TeamMembers;
	}

	public sealed class YTA
	{
		[Json]
		public string HeroId;

		[Json]
		public int HeroLevel;

		[Json]
		public int HeroAscension;

		[Json]
		public int SpecialLevel;

		[Json]
		public string TroopId;
	}
}
