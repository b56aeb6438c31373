/*
 * Declares VUF, which marks the method JOF runs after decoding, and BUF, which names the item
 * member used as a dictionary key.
 */
using System;

namespace A {

[JetBrains.Annotations.MeansImplicitUse]
public sealed class VUF : Attribute {
}

public sealed class BUF : Attribute {
	public readonly string ItemKeyFieldName;

	public BUF(string key) {
		ItemKeyFieldName = key;
	}
}

}
