/*
 * Holds client-side inventory data: a serialized string-keyed table of item entries, each with an
 * image.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class InventoryClientConfiguration : ScriptableObject
	{
		[JXF("Id")]
		[UsedImplicitly]
		public InventoryClientConfiguration.ItemIdToClientData I;

		#region Public--Methods
		public void ApplyInventory(Inventory inventory)
		{
		}
		#endregion

		#region Nested
		[Serializable]
		public class ItemIdToClientData : RXF<string, InventoryClientConfiguration.ItemClientData>
		{
			/// <summary>
			/// The parameterless constructor supplies a new CWA to the RXF base.
			/// </summary>
			public ItemIdToClientData() : base(new CWA())
			{
			}
		}

		[Serializable]
		public class ItemClientData
		{
			public string Id;

			public ItemClientData(string id)
			{
				this.Id = id;
			}
			#region Fields
			public Sprite Image;
			#endregion

			#region Public--Methods
			/// <summary>
			/// Returns the HHA.AA() sprite in place of an unassigned Image.
			/// </summary>
			public Sprite I()
			{
				return this.Image == null ? HHA.AA() : this.Image;
			}
			#endregion
		}
		#endregion
	}
}
