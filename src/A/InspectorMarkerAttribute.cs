/*
 * Marks serialized fields with an empty PropertyAttribute holding no data.
 */
using UnityEngine;

namespace A {
	public sealed class InspectorMarkerAttribute: PropertyAttribute {
		public InspectorMarkerAttribute() {
			return;
		}
	}
}
