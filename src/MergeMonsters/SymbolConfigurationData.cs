using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using UnityEngine;

namespace MergeMonsters
{
	public sealed class SymbolConfigurationData : ScriptableObject {
		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class SymbolIdToClientData : ClientDataDictionary<string, SymbolClientData> {
			public SymbolIdToClientData() : base(new StringComparer()) { }
		}

		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class SymbolClientData {
			public string Id;
			public Sprite Image;
			
			public SymbolClientData(string id) {
				Id = id;
			}

			/// <summary>
			/// A missing image falls back to the shared null sprite, so callers never receive null
			/// from here.
			/// </summary>
			public Sprite Get() {
				return Image == null ? SpriteUtil.GetNullSprite() : Image;
			}
		}

		[ConfigurationDataProperty("Id")] public SymbolIdToClientData IdToClientData;

		public Sprite FindSpriteById(string symbolId) {
			// An unknown id is reported as an asset error and then answered with the first entry's
			// sprite. This throws if the table is empty.
			if (IdToClientData.TryGetValue(symbolId, out var data)) {
				return data.Get();
			}
			DebugUtil.AssetError($"Alliance symbol not recognized: {symbolId}");
			return IdToClientData.Values.First().Get();
		}
	}
}
