using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace MergeMonsters
{
	/// <summary>
	/// This type is declared in MergeMonsters, so its name hides System.StringComparer for code in
	/// this namespace. Equality is ordinal through ==, and GetHashCode throws on a null key.
	/// </summary>
	public sealed class StringComparer : IEqualityComparer<string> {
		public bool Equals(string x, string y) => x == y;

		public int GetHashCode(string type) => type.GetHashCode();
	}

	/// <summary>
	/// Behaves like the default int equality comparer.
	/// </summary>
	public sealed class IntComparer : IEqualityComparer<int> {
		public bool Equals(int x, int y) => x == y;
		public int GetHashCode(int type) => type.GetHashCode();
	}

	#pragma warning disable

	public sealed class FallbackEnemyConfigurationData : ScriptableObject {
		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class EnemyIdToData : ClientDataDictionary<string, EnemyClientData> {
			public EnemyIdToData() : base(new StringComparer()) { }
		}

		[ConfigurationDataProperty("Id")]
		public EnemyIdToData              IdToClientData;
	}

	public sealed class BattleItemConfigurationData : ScriptableObject {
		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class BattleItemIdToData : ClientDataDictionary<string, BattleItemClientData> {
			public BattleItemIdToData() : base(new StringComparer()) { }
		}

		[ConfigurationDataProperty("Id")]
		public BattleItemIdToData              IdToClientData;
	}

	public sealed class SpecialConfigurationData : ScriptableObject {
		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class SpecialIdToData : ClientDataDictionary<string, HeroSpecialClientData> {
			public SpecialIdToData() : base(new StringComparer()) { }
		}

		[ConfigurationDataProperty("Id")]
		public SpecialIdToData              IdToClientData;
	}

	public sealed class StatusEffectConfigurationData : ScriptableObject {
		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class StatusEffectIdToData : ClientDataDictionary<string, StatusEffectClientData> {
			public StatusEffectIdToData() : base(new StringComparer()) { }
		}

		[ConfigurationDataProperty("Id")]
		public StatusEffectIdToData              IdToClientData;
	}

	public sealed class TroopConfigurationData : ScriptableObject {
		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class TroopIdToData : ClientDataDictionary<string, TroopClientData> {
			public TroopIdToData() : base(new StringComparer()) { }
		}

		[ConfigurationDataProperty("Id")]
		public TroopIdToData              IdToClientData;
	}
}
