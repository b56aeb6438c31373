/*
 * Marks fields and properties for JOF's JSON encoding and hashing, with flags to skip a member
 * when hashing, make it the type tag, or allow it to be missing.
 */
using System;

namespace GameLogicSupport.Json
{

[JetBrains.Annotations.MeansImplicitUse]
public class JsonAttribute : Attribute {
	public bool IgnoreInHash { get; set; }

	public bool TypeTag { get; set; }

	public bool Optional { get; set; }
}

}
