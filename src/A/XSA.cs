using System;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Alliance artwork: the symbols an alliance can choose, keyed by symbol id.
	/// </summary>
	public sealed class XSA : ScriptableObject
	{
		[JXF("Id")]
		public SymbolIdToClientData I;

		/// <summary>
		/// Sprite of the symbol with the id; an unknown id gives the shared default sprite.
		/// </summary>
		public Sprite Z(string symbolId)
		{
			SymbolClientData symbol;
			if (symbolId == null || !I.TryGetValue(symbolId, out symbol))
			{
				return HHA.AA();
			}
			return symbol.I();
		}

		[Serializable]
		public class SymbolIdToClientData : RXF<string, SymbolClientData>
		{
			public SymbolIdToClientData() : base(new CWA())
			{
			}
		}

		[Serializable]
		public class SymbolClientData
		{
			public string Id;

			public Sprite Image;

			public SymbolClientData(string id)
			{
				Id = id;
			}

			/// <summary>
			/// Falls back to the shared default sprite when no image is assigned.
			/// </summary>
			public Sprite I()
			{
				return Image == null ? HHA.AA() : Image;
			}
		}
	}
}
