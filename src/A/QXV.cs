using System.Collections.Generic;
using UnityEngine;

namespace A
{
	/// <summary>
	/// The shop's catalogue: its products keyed by product id.
	/// </summary>
	public sealed class QXV : MonoBehaviour
	{
		public Catalog CatalogItems = new Catalog();

		public sealed class Catalog
		{
			public readonly Dictionary<string, JXV> Products = new Dictionary<string, JXV>();
		}
	}
}
