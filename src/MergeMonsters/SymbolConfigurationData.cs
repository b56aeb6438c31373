/*
 * Maps alliance symbol ids to sprites: Z returns the matching sprite, or logs an error and returns
 * the first entry's sprite.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using UnityEngine;

namespace A
{
	public sealed class SymbolConfigurationData : ScriptableObject {
		[Serializable]
		[SuppressMessage("ReSharper", "SpecifyArgumentName")]
		public class SymbolIdToClientData : RXF<string, SymbolClientData> {
			public SymbolIdToClientData() : base(new CWA()) { }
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
			/// Unity's null check is also true for destroyed sprites, which then fall back to
			/// HHA.AA().
			/// </summary>
			public Sprite I() {
				return Image == null ? HHA.AA() : Image;
			}
		}

		[JXF("Id")] public SymbolIdToClientData I;

		/// <summary>
		/// If the dictionary is empty, First throws InvalidOperationException instead of returning
		/// a fallback.
		/// </summary>
		public Sprite Z(string symbolId) {
			if (I.TryGetValue(symbolId, out var data)) {
				return data.I();
			}
			Debug.LogError($"Alliance symbol not recognized: {symbolId}");
			return I.Values.First().I();
		}
	}
}
