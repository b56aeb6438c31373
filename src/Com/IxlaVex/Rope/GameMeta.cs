using System.Collections.Generic;

namespace Com.IxlaVex.Rope {
	/// <summary>
	/// The game's content: store products and characters by their keys.
	/// </summary>
	public sealed class GameMeta {
		public GameContent Content = new GameContent();

		public sealed class GameContent {
			public Dictionary<string, StandardProduct> Products = new Dictionary<string, StandardProduct>();
			public Dictionary<string, CharacterDescriptor> Characters = new Dictionary<string, CharacterDescriptor>();
		}
	}
}
